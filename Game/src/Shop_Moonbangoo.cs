/*
 * Drives a shop window with two tabs, badges (db_equip_item type 1) and emoticons (type 2).
 * InitMoonBanGoo must run first, because it stores the animation library, the badge price settings
 * and the starting tab. The badge tab lists owned badges, marks the equipped one and shows an
 * owned/collectable count. The emoticon tab hands each row to a slot component. Purchases go
 * through a Main_Control money confirmation whose callback checks the balance, then hands off to
 * the sibling Shop_Moonbangoo_buybadge or Shop_Moonbangoo_buyemoticon component. Those components
 * call back ShowBadgeList or ShowEmoticonList and ShowResultWindow.
 */
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;
using OwlDataAssetComponent;

/// <summary>
/// Shop moonbangoo.
/// 이상한 나라 아이템 - 카드벤딩 머신, 파생 기능 및 파생 UI
/// </summary>
public class Shop_Moonbangoo : MonoBehaviour
{
	//뱃지_아이템
	public GameObject panel_BadgeItem;
    public tk2dSprite obj_GachaMachine;
	public tk2dTextMesh lbl_BadgeItemCount;
	public tk2dSprite obj_BadgePriceIcon;
	public tk2dTextMesh lbl_BadgePriceValue;
	public UIGrid grid_BadgeItemList;
	public tk2dTextMesh lbl_BadgeSaleValue;
	public GameObject lbl_NoBadge;
	public GameObject obj_HaveListPanel;

	// 이모티콘 아이템
	public GameObject Panel_EmoticonItem;
	public UIGrid grid_EmoticonItemList;

	/// <summary>
	/// Animation library given to InitMoonBanGoo; it is cast to tk2dSpriteAnimation for item,
	/// effect and result animations.
	/// </summary>
	private UnityEngine.Object m_set_asset_clip;
    /// <summary>
    /// Either "badge" or "emoticon"; CompleteSubMenu shows the matching panel.
    /// </summary>
    private string m_set_categori;	// 아이템 카테고리
	/// <summary>
	/// Badge price type and value, read from settings; the type also selects the balance slot
	/// checked in ConfirmBuyBadgeItem.
	/// </summary>
	private string m_set_badgebuy_type;
	private string m_set_badgebuy_price;
	/// <summary>
	/// item_count counts badges that can be collected (get "1" and non-zero random_prob); have_item
	/// counts those shown as owned.
	/// </summary>
	private int item_count;
	private int have_item;

	//==============================================
	// 구매 시도 되는 이모티콘 정보
	private Dictionary<string, string> buy_emoticon_item;

	/// <summary>
	/// a_categori 0 selects badges and 1 selects emoticons; any other value keeps the previous
	/// category, and with none set yet CompleteSubMenu matches no case.
	/// </summary>
	public void InitMoonBanGoo(int a_categori, Object asset_clip)
    {
	    msystem.Font_Reset(gameObject);
        m_set_badgebuy_type = msystem.SettingLoad("social_item_badge_price_type");
        m_set_badgebuy_price = msystem.SettingLoad("social_item_badge_price_value");

        m_set_asset_clip = asset_clip;

	    if (a_categori == 0)
            m_set_categori = "badge";
        else if (a_categori == 1)
            m_set_categori = "emoticon";

	    CompleteSubMenu();
	    GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	/// <summary>
	/// 상단 카테고리 메뉴 선택시 아이템 리스트 표출. Change UI status
	/// </summary>
	private void ChangeSubMenu(GameObject a_SubMenu)
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);

		// The clicked menu object's name is the category, so it must be "badge" or "emoticon" for
		// a panel to change.
		m_set_categori = a_SubMenu.name;
        CompleteSubMenu();
	}

	private void CompleteSubMenu()
    {
	    // Each case shows one panel, hides the other and refills the visible list.
	    switch (m_set_categori)
	    {
	        case "badge":
                // 1
	            panel_BadgeItem.SetActive(true);

	            Panel_EmoticonItem.SetActive(false);
	            ShowBadgeList();
	            break;

            case "emoticon":
                // 2
	            panel_BadgeItem.SetActive(false);
	            Panel_EmoticonItem.SetActive(true);

	            ShowEmoticonList();
	            break;
	    }
	}


	//==================================================================================================
	// slot 리스트들
	//=================================================================================================
	// 아이템 리스트 표출 - 0 , 1
	//==========================

    // 뱃지 리스트
	public void ShowBadgeList()
    {
        obj_GachaMachine.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "UI_badge_machine");

		// 구매 가능 아이템 확인후 없으면 리턴
		lbl_NoBadge.SetActive(false);
		obj_HaveListPanel.SetActive(true);

		// 유저 전체 아이템 목록
		Dictionary<int, Dictionary<string, string>> m_list = OwlDataAssetManager.Instance.FindData("db_equip_item", "type", "1");

		// Both counters restart at zero on every refresh, because this method runs again after
		// each purchase.
		have_item = 0;
		item_count = 0;

		// Rows are read by keys 0 to Count-1. With 5 rows of which 3 have get "1" and a non-zero
		// probability, item_count becomes 3.
		for (int j = 0; j < m_list.Count; j++) {
			if (m_list [j] ["get"] == "1" && m_list [j] ["random_prob"] != "0") {
				item_count++;
			}
		}

		//=======================
		for (int i = 0; i < grid_BadgeItemList.transform.childCount; i++)
        {
            // Slot i shows row i; slots beyond the row count are hidden, and rows beyond the slot
            // count are not shown.
            GameObject a_slot = grid_BadgeItemList.transform.GetChild(i).gameObject;

            if (i < m_list.Count)
            {

                // 보유 아이템
                if (msystem.CheckEquipItemState(m_list[i]))
                {
                    a_slot.SetActive(true);
                    // The slot is renamed to the item id, which ApplyBadgeItem later reads through
                    // the button's parent.
                    a_slot.name = m_list[i]["item_id"];

                    tk2dSpriteAnimator img = a_slot.transform.Find("item").GetComponent<tk2dSpriteAnimator>();
                    img.Library = m_set_asset_clip as tk2dSpriteAnimation;
                    img.Play(m_list[i]["clip_name"]);

                    a_slot.transform.Find("name").GetComponent<UILabel>().text = m_list[i][msystem.toLocalizingExtension("item_name")];

                    UILabel lbl_text = a_slot.transform.Find("skill").GetComponent<UILabel>();
                    // Literal "/n" sequences in the table text become line breaks.
                    lbl_text.text = m_list[i][msystem.toLocalizingExtension("text")].Replace("/n", System.Environment.NewLine);

                    tk2dSpriteAnimator effectImg = a_slot.transform.Find("effect").GetComponent<tk2dSpriteAnimator>();
                    // "-" means no effect clip: the effect is hidden and the text widens from 240
                    // to 340.
                    if (m_list[i]["effect_clip"] == "-")
                    {
                        effectImg.gameObject.SetActive(false);
                        lbl_text.width = 340;
                    }
                    else
                    {
                        effectImg.Library = m_set_asset_clip as tk2dSpriteAnimation;
                        effectImg.Play(m_list[i]["effect_clip"]);
                        lbl_text.width = 240;
                    }
	                
	                GameObject obj_Apply = a_slot.transform.Find("apply").transform.Find("price_icon").gameObject;
	                // The equipped marker appears only on the badge that matches the equipped slot
	                // 1 badge.
	                if (m_list[i]["item_id"] == Memory.Instance.user_Equip_slot_1_badge)
	                {
	                    obj_Apply.SetActive(true);
	                }
	                else
	                {
	                    obj_Apply.SetActive(false);
	                }

	                have_item++;
                }
                else
                {
                    a_slot.SetActive(false);
                }
            }
            else
            {
                a_slot.SetActive(false);
            }
        }



		// With no owned badge, the no-badge label replaces the owned list.
		if(have_item == 0)
		{
			lbl_NoBadge.SetActive(true);
			obj_HaveListPanel.SetActive(false);
		}

        // Shows owned against collectable, e.g. "2/5".
        lbl_BadgeItemCount.text = $"{have_item}/{item_count}";
        string m_price_sale = msystem.SettingLoad("social_item_badge_price_sale");
		lbl_BadgeSaleValue.gameObject.SetActive(false);

		// The sale label appears only when the sale setting is not "0".
		if (m_price_sale != "0")
        {
			lbl_BadgeSaleValue.text = m_price_sale;
			lbl_BadgeSaleValue.gameObject.SetActive(true);
		}

		obj_BadgePriceIcon.SetSprite(msystem.GetIconFromPriceType(m_set_badgebuy_type));
        lbl_BadgePriceValue.text = m_set_badgebuy_price;

        // Asks the UIGrid to lay out again after slots were shown or hidden.
        grid_BadgeItemList.repositionNow = true;
	}


	
	// 이모티콘 리스트
	public void ShowEmoticonList()
    {
		Debug.Log ("ShowEmoticonList");

	    OwlDataAssetManager dataManager = OwlDataAssetManager.Instance;
		Dictionary<int, Dictionary<string, string>> m_list = dataManager.FindData("db_equip_item", "type", "2");
		List<Dictionary<string, string>> new_m_list = new List<Dictionary<string, string>>();

		for (int i = 0; i < m_list.Count; i++) {
			// Keeps only obtainable rows whose set_id is "-", packed into a list so the visible
			// slots fill from the first one.
			if (m_list [i] ["get"] == "1" && m_list [i] ["set_id"] == "-") {
				new_m_list.Add (m_list[i]);
			}
		}

		int count = new_m_list.Count;

		for (int i = 0; i < grid_EmoticonItemList.transform.childCount; i++)
		{
			GameObject a_slot = grid_EmoticonItemList.transform.GetChild(i).gameObject;

			if (i < count)
			{
				a_slot.SetActive(true);
				a_slot.name = new_m_list[i]["item_id"];
                Shop_Moonbangoo_slotemoticon slot = a_slot.GetComponent<Shop_Moonbangoo_slotemoticon>();
                
                // The slot component fills its own visuals from the row and the shared animation
                // library.
                slot.InitSlot(new_m_list[i], m_set_asset_clip);
			}
			else
				a_slot.SetActive(false);
		}

		grid_EmoticonItemList.repositionNow = true;
	}


    /// <summary>
    /// Only plays a sound and logs the touched object's name.
    /// </summary>
    private void TouchedItem(GameObject a_btn)
    {
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(2);
        Debug.Log(a_btn.name);
	}

	// 상품구매 시작, 확인창
    private void BuyBadgeItem()
    {
         // The order matters: the confirm callback reads index 0 as the price type and index 1 as
         // the amount.
         List<string> lst_price = new List<string>()
        {
            m_set_badgebuy_type,
            m_set_badgebuy_price
        };
        
        // The confirm and cancel callbacks are named as methods on this object.
        GameObject.Find("mainControl").GetComponent<Main_Control>().ConfirmMoney(lst_price, msystem.TextLoad(517), msystem.TextLoad(3), gameObject, "ConfirmBuyBadgeItem", "CancelTouchedItem");


    }

    void ConfirmBuyBadgeItem(List<string> a_price)
    {
        // The price type indexes the user data. With type "2" and price "300", a balance of 450
        // buys; otherwise GoShop opens with text id type + 30, here 32.
        if (msystem.LoadUserData()[a_price[0].ToInt()] >= a_price[1].ToInt())
            GetComponent<Shop_Moonbangoo_buybadge>().GetBadgeItem();
        else
            GameObject.Find("mainControl").GetComponent<Main_Control>().GoShop(msystem.TextLoad(a_price[0].ToInt() + 30), msystem.TextLoad(3), a_price[0].ToInt());

    }


    
    // 이모티콘 구매 시도 - 확인창
    private void BuyEmotionItem(GameObject a_btn)
    {
        // The button's parent is a slot renamed to the item id when the list was filled.
        string m_touch_id = a_btn.transform.parent.name;
		buy_emoticon_item = new Dictionary<string, string>();

        // Takes the first row whose item_id matches.
        Dictionary<string, string> dict = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", m_touch_id)[0];

        //==========================
        buy_emoticon_item = dict;

		//구매 확인 처리
        string m_buy_message = string.Format(msystem.TextLoad(525), buy_emoticon_item[msystem.toLocalizingExtension("item_name")]);	// Localized
        // Same [type, amount] order as the badge purchase, read from the item's own row.
        List<string> m_buy_price = new List<string>()
        {
            buy_emoticon_item["price_type"],
            buy_emoticon_item["price"]
        };

		GameObject.Find("mainControl").GetComponent<Main_Control> ().ConfirmMoney (m_buy_price, m_buy_message, msystem.TextLoad(3), gameObject, "ConfirmBuyEmoticonItem", "CancelTouchedItem");
	}

	private void ConfirmBuyEmoticonItem(List<string> a_price)
    {
		// The same balance check as for badges, but the item is the stored emoticon row.
		if (msystem.LoadUserData () [a_price[0].ToInt()] >= a_price[1].ToInt())
			GetComponent<Shop_Moonbangoo_buyemoticon> ().GetEmoticonItem(buy_emoticon_item);
		else
			GameObject.Find("mainControl").GetComponent<Main_Control> ().GoShop (msystem.TextLoad(a_price[0].ToInt() + 30), msystem.TextLoad(3), a_price[0].ToInt());
	}

    // 상품 구매 완료 Item Show
    public void ShowResultWindow(string a_clip_name, string a_result_text)
    {
        // Called by the purchase components after a successful buy; plays the bought item's clip
        // and shows its message.
        obj_Result_Item.Library = m_set_asset_clip as tk2dSpriteAnimation;
	    obj_Result_Item.Play(a_clip_name);
        lbl_Result_text.text = a_result_text;

	    GetComponent<PlayMakerFSM>().Fsm.Event("show_result");
	}


    public tk2dSpriteAnimator obj_Result_Item;
    public UILabel lbl_Result_text;


    // 뱃지 장착 확인창
    private void ApplyBadgeItem(GameObject a_btn)
    {
		string m_touch_id = a_btn.transform.parent.name;
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID (2);

		// Re-equipping the current badge only shows an alert; any other badge goes to SetBadgeItem
		// with slot "1".
		if (m_touch_id == Memory.Instance.user_Equip_slot_1_badge)
        {
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(528), msystem.TextLoad(3), 0, string.Empty);
		}
		else
        {
			GetComponent<Shop_Moonbangoo_changebadge>().SetBadgeItem(m_touch_id, "1");
		}
	}

	// 이모티콘 장착 확인창
	private void ApplyEmotionItem(GameObject a_btn)
    {
		string m_touch_id = a_btn.transform.parent.name;
        GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID (2);

        // Emoticons use the same SetBadgeItem call with slot "2", compared against the equipped
        // slot 2 emoticon.
        if (m_touch_id == Memory.Instance.user_Equip_slot_2_emoti)
        {
			GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(528), msystem.TextLoad(3), 0, string.Empty);
		}
		else
        {
			GetComponent<Shop_Moonbangoo_changebadge>().SetBadgeItem(m_touch_id, "2");
		}
	}

	//**********************************
	public void CloseWin()
	{
		// The PlayMakerFSM performs the close on the "close_win" event.
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID (1);
		GetComponent<PlayMakerFSM>().Fsm.Event ("close_win");
	}
	
	private void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}
}
