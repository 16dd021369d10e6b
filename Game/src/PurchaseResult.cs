/// <summary>
/// Receives purchase callbacks by method name; the paid receipt goes to IAP_Manager, the rest to a
/// sibling component, so Shop_Store_Main or app_start must sit here or GetComponent yields null.
/// </summary>
[global::System.Serializable]
public class PurchaseResult : global::UnityEngine.MonoBehaviour
{
    public virtual void PurchasingEventHandler(object Data)
    {
        IAP_Manager.PurchaseCompleted(Data.ToString());
    }

    public virtual void PurchasingCancelHandler(object Data)
    {
        GetComponent("Shop_Store_Main").SendMessage("CancelIAP", Data);
    }

    public virtual void GetShopPrice(object Data)
    {
        GetComponent("Shop_Store_Main").SendMessage("ShowShopItem", Data);
    }

    public virtual void GetShopPriceStartScene(object Data)
    {
        // Only this start-screen price list goes to app_start; all other events go to the shop.
        GetComponent("app_start").SendMessage("SetIAPList", Data);
    }

    public virtual void ResultConsumeAll(object Data)
    {
        GetComponent("Shop_Store_Main").SendMessage("ResultConsumeAll", Data);
    }

    public virtual void EndConsumeAll(object Data)
    {
        // EndConsumeAll maps to ResultConsumeEnd, not a same-named receiver.
        GetComponent("Shop_Store_Main").SendMessage("ResultConsumeEnd", Data);
    }

    public virtual void Main()
    {
    }
}
