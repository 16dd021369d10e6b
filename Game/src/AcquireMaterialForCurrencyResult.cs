using System;

/// <summary>
/// Reply of ajax_AcquireMaterialForCurrency.aspx (JSON).
/// </summary>
[Serializable]
public class AcquireMaterialForCurrencyResult
{
	public int result;
	public int material_id;
	public int material_count;
	public int money;	// money spent
	public int star;	// stars spent
}
