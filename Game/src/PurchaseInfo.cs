using System;

/// <summary>
/// Reply of ajax_Purchase_v3.aspx (JSON).
/// </summary>
[Serializable]
public class PurchaseInfo
{
	public int m_Result;
	public ItemType m_PaymentType;	// the enum's number on the wire
	public int m_PaymentAmount;
	public ItemType m_MerchandiseType;	// the enum's number on the wire
	public int m_MerchandiseAmount;
}
