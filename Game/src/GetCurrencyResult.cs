using System;

/// <summary>
/// Reply of ajax_GetCurrency.aspx (JSON).
/// </summary>
[Serializable]
public class GetCurrencyResult
{
	public int money;
	public int star;
	public int heart;
}
