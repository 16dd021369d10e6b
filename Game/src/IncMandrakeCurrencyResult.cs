using System;

/// <summary>
/// Reply of ajax_IncMandrakeForCurrency.aspx (JSON).
/// </summary>
[Serializable]
public class IncMandrakeCurrencyResult
{
	public int result;
	public int mandrake_id;
	public int use_star;
}
