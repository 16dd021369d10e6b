using System.Linq;
using UnityEngine;
using Xunit;

// The star store, coins and watering cans, free stars, the Moonbangoo (badges, emoticons, equip),
// the share-link reward and the Dorong ad reward, from the Player's start.
public class ShopTests
{
	static string Top(string label)
	{
		return GameObject.Find("main_top/" + label).GetComponent<tk2dTextMesh>().text;
	}

	// The store window on the given tab (Menu_Top's star / coin buttons), with its list shown.
	static GameObject OpenStore(Player p, string button)
	{
		p.Send("main_top", button);
		GameObject store = Kit.Last("Shop_Store");
		Assert.True(p.WaitUntil(() => Kit.State(store) == "show_win", 10f), "no store");
		return store;
	}

	static void Buy(Player p, GameObject store, int slot)
	{
		Kit.Press(p, store.transform.Find("ItemListGrid/item" + slot + "/btn_buy").gameObject, "OnClick");
		Kit.Confirm(p);
	}

	// The list from the server; the billing stand-in answers unpaid (cancel), a typed receipt that the store
	// never issued is refused, then the test's paid answer adds stars.
	[Fact]
	public void StarStore_CancelledThenPaid()
	{
		using (Player p = Kit.EnterMain("shopper"))
		{
			GameObject store = OpenStore(p, "OpenStoreStar");
			Transform item = store.transform.Find("ItemListGrid/item0");
			Assert.Equal("10", item.Find("get_count").GetComponent<tk2dTextMesh>().text);
			Assert.False(store.transform.Find("ItemListGrid/item2").gameObject.activeSelf);
			int stars = Kit.Me(p).Star;

			Buy(p, store, 0);
			Assert.Equal(Kit.T(114), Kit.AlertText(p));
			Assert.Equal(stars, Kit.Me(p).Star);
			Kit.CloseAlert(p);
			p.Do("send Shop_Store(Clone) PurchasingEventHandler {\"orderId\":\"x\",\"productId\":\"star_10\"}");
			Assert.Equal(Kit.T(112), Kit.Answer(p));
			Assert.Equal(Kit.T(105), Kit.Answer(p));
			Assert.Equal(stars, Kit.Me(p).Star);

			Billing.NextPurchasePaid = true;
			Buy(p, store, 0);
			Assert.Equal(Kit.T(111), Kit.AlertText(p));
			Assert.Equal(stars + 10, Kit.Me(p).Star);
			Assert.Equal((stars + 10).ToString(), Top("label_stars"));
			Assert.Equal("4_main", Engine.ActiveSceneName);
		}
	}

	// Watering cans and coins for stars, each showing its price; without stars the player is sent to the store's star tab.
	[Fact]
	public void CansAndCoins_ForStars_ShortGoesToStore()
	{
		using (Player p = Kit.EnterMain("shopper", a => { a.Money = 0; a.Star = 8; }))
		{
			GameObject store = OpenStore(p, "OpenStoreStar");
			int cans = msystem.GetItemHaveCount(Memory.Instance.WateringPotSlotID);
			Kit.Press(p, store.transform.Find("Categori_Group/Button_2").gameObject, "OnClick");
			Assert.Equal(("3", "500"), (Kit.Text(store, "ItemListGrid/item0/price_value"), Kit.Text(store, "ItemListGrid/item1/price_value")));
			Buy(p, store, 0);
			Assert.Equal(Kit.T(111), Kit.AlertText(p));
			Kit.CloseAlert(p);
			Assert.Equal(5, Kit.Me(p).Star);
			Assert.Equal((cans + 5).ToString(), store.transform.Find("Object_Water_Count").GetComponent<UILabel>().text);
			lock (p.Server.State) Assert.Equal(cans + 5, Kit.Me(p).Inventory[Memory.Instance.WateringPotSlotID]);

			store = OpenStore(p, "OpenStoreCoin");
			Assert.Equal("1000", store.transform.Find("ItemListGrid/item0/get_count").GetComponent<tk2dTextMesh>().text);
			Assert.Equal("5", Kit.Text(store, "ItemListGrid/item0/price_value"));
			Buy(p, store, 0);
			Assert.Equal(Kit.T(111), Kit.AlertText(p));
			Kit.CloseAlert(p);
			Assert.Equal(1000, Kit.Me(p).Money);
			Assert.Equal(0, Kit.Me(p).Star);
			Assert.Equal("1000", Top("label_coins"));

			Buy(p, Kit.Last("Shop_Store"), 0);
			GameObject go = Kit.Last("panel_confirm");
			Assert.Equal(Kit.T(32), go.transform.Find("Label_Content").GetComponent<UILabel>().text);
			Kit.Confirm(p);
			GameObject again = Kit.Last("Shop_Store");
			Assert.True(p.WaitUntil(() => Kit.State(again) == "show_win", 10f));
			Assert.True(again.transform.Find("Categori_Group/Button_0").GetComponent<UIToggle>().value);
		}
	}

	// A paid purchase of a blocked player: the ban check sends the player back to 1_update.
	[Fact]
	public void StarStore_BlockedUserBackToUpdate()
	{
		using (Player p = Kit.EnterMain("shopper"))
		{
			GameObject store = OpenStore(p, "OpenStoreStar");
			lock (p.Server.State) Kit.Me(p).Banned = true;
			Billing.NextPurchasePaid = true;
			Buy(p, store, 1);
			Assert.True(p.WaitUntil(() => Engine.ActiveSceneName == "1_update", 10f));
			Assert.Null(Memory.Instance.userkey);
		}
	}

	// Free stars: the offer wall (Tapjoy, connected in this run) is requested and shown; its answer
	// closes the loading, no failure alert. The link button opens the point page. (The main scene's bundle loads,
	// which close any loading too, are done first.)
	[Fact]
	public void FreeStars_OfferWallAndLink()
	{
		using (Player p = Kit.EnterMain("shopper", wait: 2f))
		{
			OpenStore(p, "OpenStoreStar");
			Assert.Equal("", p.Do("send Shop_Store(Clone)/Categori_Group/Button_FreeStar OnClick"));
			Assert.Null(Kit.AlertText(p));
			Assert.Null(GameObject.Find("panel_loading(Clone)"));

			Assert.Equal("", p.Do("send Shop_Store(Clone)/Categori_Group/Button_PointPark OnClick"));
			Assert.Equal(msystem.SettingLoad("pointpark_url_android"), Engine.OpenedUrls.Last());
		}
	}

	// The friend screen's menu button (Button_5 Moonbangoo, Button_6 share link) and the window it opens.
	static GameObject FromFriendMenu(Player p, string button, string window)
	{
		lock (p.Server.State) Kit.Me(p).RecommendDone = true;
		p.Wait(1f);
		Assert.Equal("", p.Send("main_bottom", "TouchedBtn", "main_bottom/menu5"));
		Assert.True(p.WaitUntil(() => Kit.State(Kit.Last("Friend_List")) == "show_win", 20f), "no friend screen");
		Assert.Equal("", p.Send("Friend_List(Clone)", "TouchMenuBtn", "Friend_List(Clone)/MenuGrid/" + button));
		GameObject win = Kit.Last(window);
		Assert.True(p.WaitUntil(() => Kit.State(win) == "show_win", 10f), "no " + window);
		return win;
	}

	// The badge machine draws a badge the player lacks; an emoticon is bought.
	[Fact]
	public void Moonbangoo_DrawBadge_BuyEmoticon()
	{
		using (Player p = Kit.EnterMain("shopper", a => a.Star = 100))
		{
			GameObject shop = FromFriendMenu(p, "Button_5", "Shop_Moonbangoo");
			Assert.Equal("0/6", shop.transform.Find("panel_BadgeItem/lbl_BadgeItemCount").GetComponent<tk2dTextMesh>().text);

			Kit.Press(p, shop.transform.Find("panel_BadgeItem/btn_machine").gameObject, "OnClick");
			Kit.Press(p, Kit.Last("panel_confirm_money"), "ConfirmYes");
			Assert.True(p.WaitUntil(() => Kit.State(shop) == "show_result", 10f));
			int badge;
			lock (p.Server.State) badge = Kit.Me(p).Badges.Single();
			Assert.Equal(70, Kit.Me(p).Star);
			Assert.Equal("70", Top("label_stars"));
			Assert.Equal("1/6", shop.transform.Find("panel_BadgeItem/lbl_BadgeItemCount").GetComponent<tk2dTextMesh>().text);
			Assert.True(shop.transform.Find("panel_BadgeItem/obj_HaveListPanel/grid_BadgeItemList/" + badge).gameObject.activeSelf);

			Kit.Press(p, shop.transform.Find("SubMenu/emoticon").gameObject, "OnClick");
			GameObject slot = shop.transform.Find("Panel_EmoticonItem/grid_EmoticonItemList/1001").gameObject;
			Kit.Press(p, slot.transform.Find("buyButton").gameObject, "OnClick");
			Kit.Press(p, Kit.Last("panel_confirm_money"), "ConfirmYes");
			Assert.True(p.WaitUntil(() => !slot.transform.Find("buyButton").gameObject.activeSelf, 10f));
			lock (p.Server.State) Assert.Contains(1001, Kit.Me(p).Badges);
			Assert.Equal(65, Kit.Me(p).Star);
			Assert.Equal("65", Top("label_stars"));
		}
	}

	// Equipping an owned badge, then removing it: the server slot and Equip_Skill's harvest coins follow.
	[Fact]
	public void Moonbangoo_EquipBadge_ChangesHarvestCoins()
	{
		using (Player p = Kit.EnterMain("shopper", a => a.Badges.Add(1)))
		{
			Assert.Equal(100, Equip_Skill.GetHarvestCoin(100, Memory.Instance.user_Equip_slot_1_badge));
			GameObject shop = FromFriendMenu(p, "Button_5", "Shop_Moonbangoo");

			Kit.Press(p, shop.transform.Find("panel_BadgeItem/obj_HaveListPanel/grid_BadgeItemList/1/apply").gameObject, "OnClick");
			Assert.Equal(Kit.T(531), Kit.AlertText(p));
			Assert.Equal("close_win", Kit.State(shop));
			lock (p.Server.State) Assert.Equal("1", Kit.Me(p).BadgeSlot1);
			Assert.Equal("1", Memory.Instance.user_Equip_slot_1_badge);
			// Badge 1: harvest coins +10% (the game's float percent floors 100 * 0.0999.. to 9).
			Assert.InRange(Equip_Skill.GetHarvestCoin(100, Memory.Instance.user_Equip_slot_1_badge), 109, 110);

			// Removed again on the friend screen's badge picker: no badge, no bonus.
			Kit.CloseAlert(p);
			Assert.Equal("", p.Send("Friend_List(Clone)", "OpenBadgeItem", "Friend_List(Clone)/Grid/0_user/user_badge"));
			Assert.True(p.WaitUntil(() => Kit.State(Kit.Last("Friend_ChangeBadge")) == "show_win", 20f));
			Assert.Equal("", p.Do("send Friend_ChangeBadge(Clone)/btn_reset OnClick"));
			Assert.True(p.WaitUntil(() => Kit.Me(p).BadgeSlot1 == "0", 10f));
			Assert.True(p.WaitUntil(() => Memory.Instance.user_Equip_slot_1_badge == "0", 10f));
			Assert.Equal(100, Equip_Skill.GetHarvestCoin(100, Memory.Instance.user_Equip_slot_1_badge));
		}
	}

	// The share-link reward turns recommendations into coins, up to the daily limit in the same window.
	[Fact]
	public void ShareLink_Reward()
	{
		using (Player p = Kit.EnterMain("shopper", a => { a.Money = 0; a.Recommended = 6; }))
		{
			GameObject share = FromFriendMenu(p, "Button_6", "Share_Url");
			Kit.Press(p, share.transform.Find("Button_GetReward").gameObject, "OnClick");
			Assert.True(p.WaitUntil(() => Kit.Me(p).Money == 100, 10f));
			Assert.Equal("100", Top("label_coins"));
			Assert.Equal("show_win", Kit.State(Kit.Last("NewFind_Mandrake")));
			lock (p.Server.State) Assert.Equal(5, Kit.Me(p).Recommended);

			Kit.Press(p, share.transform.Find("Button_GetReward").gameObject, "OnClick");
			Assert.True(p.WaitUntil(() => Kit.Me(p).Money == 200, 10f));
			Assert.Equal("200", Top("label_coins"));
			Assert.Null(Kit.AlertText(p));
			// The claim that reaches the daily limit exactly is paid, and then the button is off.
			for (int claim = 3; claim <= p.Server.State.ShareLinkDailyLimit; claim++)
			{
				Kit.Press(p, share.transform.Find("Button_GetReward").gameObject, "OnClick");
				Assert.True(p.WaitUntil(() => Kit.Me(p).Money == claim * 100, 10f));
			}
			Assert.Null(Kit.AlertText(p));
			Assert.False(share.transform.Find("Button_GetReward").GetComponent<UIButtonMessage>().enabled);
		}
	}

	// Dorong's window, an ad watched to the end, the reward added.
	[Fact]
	public void Dorong_AdReward()
	{
		using (Player p = Kit.EnterMain("shopper", a => { a.Money = 0; a.Star = 0; }))
		{
			Assert.Equal("", p.Send("Garden_Dorong/btn_dorong", "OnClick"));
			GameObject info = Kit.Last("GardenDorongInfo");
			Assert.True(p.WaitUntil(() => Kit.State(info) == "show_win", 10f));
			Assert.True(info.transform.Find("m_btn_ShowAds").gameObject.activeSelf);

			Kit.Press(p, info.transform.Find("m_btn_ShowAds").gameObject, "OnClick");
			Assert.True(p.WaitUntil(() => Kit.Last("NewFind_Mandrake") != null, 10f));
			ServerState.Account a = Kit.Me(p);
			lock (p.Server.State)
			{
				Assert.Equal(1, a.UnityAdsPlays);
				Assert.True(a.Money + a.Star > 0);
				Assert.Equal(a.Money.ToString(), Top("label_coins"));
				Assert.Equal(a.Star.ToString(), Top("label_stars"));
			}
			Assert.False(info.transform.Find("m_btn_ShowAds").gameObject.activeSelf);
			Assert.True(info.transform.Find("m_lbl_Timer").gameObject.activeSelf);
		}
	}
}
