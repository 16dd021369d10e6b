/*
 * Fills a grid of sprinkler skin slots from db_item_skins and handles taps on them. ShowSkinList
 * builds the visible list, marks each slot as locked or unlocked, and records that in
 * m_unlock_slot_check. TouchedItem then reads that record using the slot's name, which is the skin
 * id. An unlocked skin is applied after a confirm dialog, a priced one is bought through the
 * server, and any other locked one only shows an alert. Dialog answers come back through callbacks
 * named by string, with m_set_btn_Name carrying the tapped id between them. Every server path
 * closes the loading overlay at the end.
 */
using Syderex.CodeExtensions;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Garden_item_skin : MonoBehaviour
{

    public UIScrollView m_panel_list;
    public UIGrid m_grid;
    public GameObject m_panel_lock;
    /// <summary>
    /// Holds the a_unlock value from the last ShowSkinList call, reused to rebuild the list after a
    /// purchase.
    /// </summary>
    private bool m_unlock;
    /// <summary>
    /// Id of the tapped skin, set in TouchedItem and read by the confirm and buy callbacks. It is
    /// cleared on cancel.
    /// </summary>
    private string m_set_btn_Name;

    /// <summary>
    /// Maps each shown skin id to its unlocked flag, rebuilt on every ShowSkinList.
    /// </summary>
    private Dictionary<string, bool> m_unlock_slot_check;
    /// <summary>
    /// Listed skin rows keyed 0..n-1 in table order.
    /// </summary>
    private Dictionary<int, Dictionary<string, string>> setDB ;
    
    public void ShowSkinList(bool a_unlock)
    {
        
        msystem.Font_Reset(gameObject);

        // Sprite name of the placed sprinkler. The slot showing this sprite gets the "growing"
        // frame.
        string getSeed = GameObject.Find("0_Sprinkler").GetComponent<tk2dSprite>().CurrentSprite.name;

        m_unlock = a_unlock;
        bool is_lock = !a_unlock;
        m_unlock_slot_check = new Dictionary<string, bool>();

        m_panel_lock.SetActive(is_lock);

        Dictionary<int, Dictionary<string, string>> everydata = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_item_skins", "type", "0");
       
        setDB = new Dictionary<int, Dictionary<string, string>>();
        int listCount = 0;
        // Rows with get "1" are always listed, rows with get "2" only when already unlocked, and
        // any other value never. listCount keeps the keys contiguous, so rows with get 1, 3, 2
        // (locked), 1 end up as keys 0 and 1.
        for (int i = 0; i < everydata.Count; i++)
        {
            if (everydata[i]["get"] == "1")
            {
                setDB[listCount] = everydata[i];
                listCount++;
            }
            else if (everydata[i]["get"] == "2")
            {
                if (msystem.CheckSlotUnLock(everydata[i]["condition"], everydata[i]["value"]))
                {
                    setDB[listCount] = everydata[i];
                    listCount++;
                }
            }

        }

        int maxFlowerCnt = m_grid.transform.childCount;

        // The grid children are a fixed pool. The first setDB.Count children are filled and the
        // rest are hidden, so rows beyond the child count never appear.
        for (int i = 0; i < maxFlowerCnt; i++)
        {
            tk2dSlicedSprite curr = m_grid.transform.GetChild(i).GetComponent<tk2dSlicedSprite>();
            
            if (i < setDB.Count)
            {

                curr.gameObject.SetActive(true);

                curr.transform.Find("item").GetComponent<tk2dSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col, setDB[i]["sprite"]);

                // Renaming the slot to the skin id is how TouchedItem knows which skin was tapped.
                curr.name = setDB[i]["id"];

                // Rows listed through get "1" can still be locked here.
                bool slot_unlock = msystem.CheckSlotUnLock(setDB[i]["condition"], setDB[i]["value"]);

                GameObject go_lock_panle = curr.transform.Find("lock").gameObject;

                GameObject buy_item = go_lock_panle.transform.Find("buy_item").gameObject;
                GameObject lock_text = go_lock_panle.transform.Find("lock_text").gameObject;
                if (slot_unlock)
                {
                    go_lock_panle.SetActive(false);
                }
                else
                {
					// Condition "5" marks a skin sold for a price. Its lock shows a price icon and
					// amount instead of the condition text.
					if (setDB [i] ["condition"] == "5") {
						buy_item.SetActive (true);
						buy_item.transform.Find ("price_icon").GetComponent<tk2dSprite> ().SetSprite (msystem.GetIconFromPriceType (setDB [i] ["price_type"]));
						buy_item.transform.Find ("price").GetComponent<tk2dTextMesh> ().text = setDB [i] ["price"];
						lock_text.SetActive (false);
					} else {
						buy_item.SetActive (false);
						lock_text.SetActive (true);
						lock_text.GetComponent<UILabel> ().text = msystem.SlotUnlockConditionString(setDB [i] ["condition"], setDB [i] ["value"]);
					}
                }
                
                
                string state_name = msystem.Hot_icon_name(setDB[i]["state"]);
                Transform item_state = curr.transform.Find("state_icon");
                // A "-" name hides the state icon.
                if (state_name == "-")
                {
                    item_state.gameObject.SetActive(false);
                }
                else
                {
                    item_state.gameObject.SetActive(true);
                    item_state.GetComponent<LocalizingImage>().ResetLocalizingImage(state_name);
                }

                // When a_unlock is false, the lock panel covers the list and the slots send no tap
                // messages.
                curr.GetComponent<UIButtonMessage>().enabled = a_unlock;


                // Dictionary.Add throws on a repeated key, so skin ids among the listed rows must
                // be unique.
                m_unlock_slot_check.Add(setDB[i]["id"], slot_unlock);
                if(getSeed == setDB[i]["sprite"])
                {
                    curr.SetSprite("UI_seed_growing");
                }
                else
                {
                    curr.SetSprite("UI_seed_select");
                }
            }
            else
            {
                curr.gameObject.SetActive(false);
            }

        }
    }

    public void ResetScroll()
    {
        m_panel_list.ResetPosition();
    }

    public void TouchedItem(GameObject item_id)
    {
        m_set_btn_Name = item_id.name;

        Dictionary<string, string> getDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_item_skins", "id", m_set_btn_Name)[0];

        // This lookup needs an earlier ShowSkinList that added this id.
        if (m_unlock_slot_check[item_id.name])
        {
            // The dialog calls methods by name on this object: ConfirmTouchedItem on accept,
            // CancelTouchedItem on cancel.
            GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(msystem.TextLoad(493), msystem.TextLoad(3), gameObject, "ConfirmTouchedItem", "CancelTouchedItem", 0);

        }
        else
        {
            if (getDB["condition"] == "5")
            {
                // The order is [price_type, price], which ConfirmBuyItem reads by index.
                List<string> price = new List<string> { getDB["price_type"], getDB["price"] };

                GameObject.Find("mainControl").GetComponent<Main_Control>().ConfirmMoney(price, msystem.TextLoad(497), msystem.TextLoad(3), gameObject, "ConfirmBuyItem", "CancelTouchedItem");
            }
            else
            {
                GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(488), msystem.TextLoad(3), 0, string.Empty);
            }
        }
    }

    private void ConfirmTouchedItem()
    {
        Dictionary<string, string> getDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_item_skins", "id", m_set_btn_Name)[0];

        SimpleAES aes1 = new SimpleAES();

        // Both the stored value and its key go through SimpleAES before saving. LoadGardenItem is
        // then called on the sprinkler to show the change.
        string SpSkin = aes1.Encrypt(getDB["sprite"]);

        Save.SaveString(aes1.Encrypt("KEY-SprinkerImage"), SpSkin);

        GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(msystem.TextLoad(487), msystem.TextLoad(3), 0, string.Empty);

        GameObject.Find("0_Sprinkler").GetComponent<Garden_item_sprinker>().LoadGardenItem();

        GetComponent<Garden_item_info>().CloseWin();
    }

    private void CancelTouchedItem()
    {
       m_set_btn_Name = null;
    }

    private void ConfirmBuyItem(List<string> a_price)
    {
        int[] user_data = msystem.LoadUserData();

        // price_type also works as an index into the user data. For ["2", "30"], the check is
        // user_data[2] >= 30, the star count.
        if (user_data[a_price[0].ToInt()] >= a_price[1].ToInt())
        {
            GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(5);

            // Loading stays visible until a result handler or Fail_Connect closes it.
            GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();

            string serverUrl = Memory.Instance.serverUrl;
            string paramUrl = "/ajax_BuyIllust.aspx";
            string insert_name = "illust_id";

            string url = serverUrl + paramUrl;

            Dictionary<string, string> key_val = new Dictionary<string, string>();

            key_val.Add("user_key", Memory.Instance.userkey);
            key_val.Add("uuid", Memory.Instance.uuid);
            key_val.Add("current_money", msystem.LoadUserData()[1].ToString());
            key_val.Add("current_star", msystem.LoadUserData()[2].ToString());
            // The server gets the row's "value" column as illust_id.
            key_val.Add(insert_name, OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_item_skins", "id", m_set_btn_Name)[0]["value"]);

            // Price types other than 1 and 2 send neither money nor star.
            if (a_price[0] == "1")
            {
                key_val.Add("money", a_price[1]);
                key_val.Add("star", "0");
            }
            else if (a_price[0] == "2")
            {
                key_val.Add("money", "0");
                key_val.Add("star", a_price[1]);
            }

            UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<BuyIllustResult>(url, key_val,
                (result) =>
                {
                    ResultBuySeedItem(result);
                },
                (result, message) =>
                {
                    Fail_Connect(result, message);
                });
        }
        else
        {
            // When the balance is too low, the shop opens with text 30 + price type, for example
            // 32 for stars.
            GameObject.Find("mainControl").GetComponent<Main_Control>().GoShop(msystem.TextLoad(a_price[0].ToInt() + 30), msystem.TextLoad(3), a_price[0].ToInt());
        }


    }
    
    private void ResultBuySeedItem(BuyIllustResult result)
    {
        if (result.result == 0)
        {
            // After saving, the list is rebuilt with the stored m_unlock, so every slot's lock
            // state is checked again.
            msystem.SaveSeedShopData(result.illust_id);
            msystem.ChangeUserData(1, result.money, false);
            msystem.ChangeUserData(2, result.star, false);

            GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

            ShowSkinList(m_unlock);

        }
        else if (result.result == 511)
        {
            SyncDataNow();
        }
        else if (result.result == 517)
        {
            SyncIllustData();
        }
        else
        {
            Fail_Connect(0, "error");
        }
    }

    private void SyncDataNow()
    {
        string serverUrl = Memory.Instance.serverUrl;
        string paramUrl = "/ajax_GetCurrency.aspx";
        string url = serverUrl + paramUrl;

        Dictionary<string, string> key_val = new Dictionary<string, string>();

        key_val.Add("user_key", Memory.Instance.userkey);
        key_val.Add("uuid", Memory.Instance.uuid);

        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<GetCurrencyResult>(url, key_val,
        (result) =>
        {
            GetUserDataResult(result);
        },
        (result, message) =>
        {
            Fail_Connect(result, message);
        });
    }

    private void SyncIllustData()
    {
        string serverUrl = Memory.Instance.serverUrl;
        string paramUrl = "/ajax_GetIllust.aspx";
        string url = serverUrl + paramUrl;

        Dictionary<string, string> key_val = new Dictionary<string, string>();

        key_val.Add("user_key", Memory.Instance.userkey);
        key_val.Add("uuid", Memory.Instance.uuid);

        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<GetIllustResult>(url, key_val,
        (result) =>
        {
            GetIllustResult(result);
        },
        (result, message) =>
        {
            Fail_Connect(result, message);
        });
    }

    private void GetUserDataResult(GetCurrencyResult result)
    {

        int[] user_data = msystem.LoadUserData();

        // Only money (1), star (2) and heart (8) are overwritten. Every other entry keeps its
        // local value.
        user_data[1] = result.money;
        user_data[2] = result.star;
        user_data[8] = result.heart;

        msystem.SaveUserData(user_data);

        GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();

        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(105), msystem.TextLoad(3), 0, string.Empty);

        GetComponent<Garden_item_info>().CloseWin();
    }

    private void GetIllustResult(GetIllustResult result)
    {
        // Replaces the stored illust data as a whole with the server's list.
        Memory.Instance.LoadIllustData = result.illust;
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(105), msystem.TextLoad(3), 0, string.Empty);

        GetComponent<Garden_item_info>().CloseWin();
    }

    /// <summary>
    /// Shared by every failed request. It closes loading, alerts, and closes the window, even from
    /// the sync paths.
    /// </summary>
    private void Fail_Connect(int result, string message)
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);

        GetComponent<Garden_item_info>().CloseWin();
    }

   

}
