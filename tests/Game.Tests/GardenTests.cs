/*
 * Tests that drive the main garden screen through a Player. Each test builds a server account with
 * Kit.EnterMain and seeds it through a lambda. It then sends UI messages to named scene objects
 * and waits for the game's windows, labels and records. Assertions check both the client side
 * (labels, msystem's stored records, Memory.Instance) and the server's account, which is always
 * read or changed under a lock on p.Server.State. Class helpers prepare flowers and pots (Growing,
 * Ended, PotGrowing), open windows (SeedDetail, PotInfo, PotSkins, SprinklerInfo) and confirm
 * dialogs (Yes), so a test runs in order: open, press, confirm, wait.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syderex.CodeExtensions;
using Account = ServerState.Account;
using UnityEngine;
using Xunit;

// The main screen and the garden (4_main), from the Player's start.
public class GardenTests
{
	// A flower growing a normal mandrake for the given seconds.
	internal static void Growing(ServerState.Account a, int pod, int mandrake, int seconds)
	{
		// The pod index picks the account's flower; this is meant for EnterMain's setup lambda,
		// before the game reads the account.
		ServerState.Flower f = a.Flowers[pod];
		f.MandrakeId = mandrake;
		f.Rare = 0;
		// Start is now and GrowSeconds equals OriginSeconds, so the flower needs its whole time:
		// Growing(a, 1, 1, 3600) ripens an hour after setup.
		f.Start = DateTime.Now;
		f.GrowSeconds = f.OriginSeconds = seconds;
	}

	// A flower that ripens 0.9 s into a second on the server; real time passes until the game's end time of it,
	// kept to the whole second: the moment the game shows it ripe.
	static void UntilRipe(Player p, int pod)
	{
		// Index 2 of the game's flower record is its end time, parsed as a DateTime.
		DateTime ripe = DateTime.Parse(msystem.LoadFlowerTime(pod.ToString())[2]);
		// The server flower is moved under the same lock every other server read uses.
		lock (p.Server.State)
		{
			ServerState.Flower f = Kit.Me(p).Flowers[pod];
			// Start + GrowSeconds then equals ripe + 0.9 s. If the game shows 12:00:05, the server
			// ends at 12:00:05.9, inside the same whole second.
			f.Start = ripe.AddSeconds(0.9 - f.GrowSeconds);
		}
		// The end time is compared with the wall clock, so real time must pass. Each pass sleeps
		// 20 ms and advances the game one frame, so it keeps updating while it waits.
		while (DateTime.Now < ripe)
		{
			System.Threading.Thread.Sleep(20);
			p.Wait(Player.FrameTime);
		}
	}

	/// <summary>
	/// Reads the text of the object at path from its tk2dTextMesh, or from its UILabel when it has
	/// no text mesh.
	/// </summary>
	static string Text(string path)
	{
		GameObject go = Player.Find(path);
		tk2dTextMesh mesh = go.GetComponent<tk2dTextMesh>();
		return mesh != null ? mesh.text : go.GetComponent<UILabel>().text;
	}

	[Fact]
	public void MainScreen_ShowsCountsAndRechecksTheContentVersion()
	{
		// The two BookNormal entries are different mandrakes (1 and 2), one each, and the count
		// label below shows 2.
		using (Player p = Kit.EnterMain("gardener", a => { a.Money = 1234; a.Star = 56; Account.Inc(a.BookNormal, 1, 1); Account.Inc(a.BookNormal, 2, 1); }, 0.5f))
		{
			Assert.Equal("1234", Text("main_top/label_coins"));
			Assert.Equal("56", Text("main_top/label_stars"));
			Assert.Equal("2", Text("main_top/Label_1_MandrakeCount/count"));
			Assert.Equal("menu1", Memory.Instance.SetMenu);

			// The friend screen; a newer content version on the server asks to update and goes back to 1_update.
			p.Server.State.ContentVersion = "2";
			// The content version is raised only after entering, so the check that follows is the
			// one the friend menu tap triggers.
			p.Send("main_bottom/menu5", "OnClick");
			Assert.Equal("menu5", Memory.Instance.SetMenu);
			// The camera's FSM is already in screen_out right after the tap, before any alert
			// shows.
			Assert.Equal("screen_out", GameObject.Find("Main Camera").GetComponent<PlayMakerFSM>().ActiveStateName);
			Assert.True(p.WaitUntil(() => Kit.Last("panel_alert") != null && Kit.State(Kit.Last("panel_alert")) == "show_win", 5f));
			Assert.Equal(Kit.T(260), Kit.AlertText(p));
			Kit.CloseAlert(p);
			// Closing the alert goes back to 1_update and clears the stored userkey.
			Assert.True(p.WaitUntil(() => Engine.ActiveSceneName == "1_update", 10f));
			Assert.Null(Memory.Instance.userkey);
		}
	}

	[Fact]
	public void GrowingFlower_ShowsTimeAndCansAndWateringShortensIt()
	{
		// The flower has an hour to grow, so a tap opens its info window rather than harvesting
		// it.
		using (Player p = Kit.EnterMain("gardener", a => Growing(a, 1, 1, 3600), 0.5f))
		{
			p.Send("Garden_Pot/Pot1/Flower1", "TouchedFlower");
			GameObject info = Kit.Last("Garden_Flower_info");
			Assert.Equal("show_win", Kit.State(info));
			p.Wait(0.2f);
			// Only 0.2 s of the hour has passed, so the timer reads 0 days and 59 minutes with any
			// seconds.
			Assert.Matches(@"^0day 00:59:[0-9]{2}$", Kit.Text(info, "Object_timeTxt"));
			Assert.Equal("2", Kit.Text(info, "Object_need_watercount"));
			Assert.Equal("5", Kit.Text(info, "Object_have_watercount"));
			Assert.Equal(msystem.LoadSeedDataString(msystem.GetMandrakeData("0", "1")["group"], "name".toLocalizingExtension()), Kit.Text(info, "Object_titleTxt"));

			p.Send("Garden_Flower_info(Clone)", "UseWaterItem");
			Assert.True(p.WaitUntil(() => Kit.State(info) == "close_win", 5f));
			// Item 140's count falls from the 5 shown to 3, the 2 cans asked for, on the client
			// here and on the server next.
			Assert.Equal(3, msystem.GetItemHaveCount(140));
			lock (p.Server.State)
				Assert.Equal(3, Account.Get(p.Server.State.Accounts.Values.Single().Inventory, 140));
			// Two cans of 30 minutes: the hour is gone and the flower is ready.
			Assert.True(p.WaitUntil(() => GameObject.Find("Pot1").GetComponent<Garden_Harvest_All>().harvest_check[0], 2f));
		}
	}

	// Tapped the moment it is ripe.
	[Fact]
	public void Harvest_PaysCoinsShowsTheNewFindAndRainsOnClosing()
	{
		using (Player p = Kit.EnterMain("gardener", a => { a.Money = 100; Growing(a, 1, 1, 3); }, 0.5f))
		{
			UntilRipe(p, 1);
			// The expected payout runs mandrake 1's coin column through Equip_Skill.GetHarvestCoin
			// with the same "0" argument the harvest tests use.
			int coin = Equip_Skill.GetHarvestCoin(msystem.GetMandrakeData("0", "1")["coin"].ToInt(), "0");
			p.Send("Garden_Pot/Pot1/Flower1", "TouchedFlower");
			// A garden tap while the pop-up's art loads leaves it.
			Assert.True(p.WaitUntil(() => Kit.Last("NewFind_Mandrake") != null, 5f));
			// Do returns an empty string when the send raised no error.
			Assert.Equal("", p.Do("send Garden_Pot/Pot1/Flower1 TouchedFlower"));
			Assert.True(p.WaitUntil(() => Kit.State(Kit.Last("NewFind_Mandrake")) == "show_win", 5f));
			// The account started at 100 coins, so the label shows 100 plus the computed payout.
			Assert.Equal((100 + coin).ToString(), Text("main_top/label_coins"));
			Assert.Equal(1, msystem.GetMandCount(0, 1));
			Assert.Equal("1", Text("main_top/Label_1_MandrakeCount/count"));
			GameObject find = Kit.Last("NewFind_Mandrake");
			Assert.Equal(msystem.GetMandrakeData("0", "1")["character_name".toLocalizingExtension()], Kit.Text(find, "Object_info_name"));
			lock (p.Server.State)
			{
				ServerState.Account a = p.Server.State.Accounts.Values.Single();
				// The server's money and book agree with the client: 100 plus the payout, and
				// mandrake 1 counted once.
				Assert.Equal(100 + coin, a.Money);
				Assert.Equal(1, Account.Get(a.BookNormal, 1));
				// The next plant of the pod: what the client rolled.
				Assert.Equal(msystem.LoadFlowerTime("1")[3], a.Flowers[1].MandrakeId.ToString());
			}

			// Closing the pop-up: the rain takes new_mandrake_rain_time off every flower.
			int before = p.Server.State.RequestLog.Count(r => r.Contains("ReduceTime"));
			// The ReduceTime requests are counted before the close, so the wait below passes only
			// on a new one.
			Assert.Equal("", p.Do("send NewFind_Mandrake(Clone)/Button_Close OnClick"));
			Assert.True(p.WaitUntil(() => p.Server.State.RequestLog.Count(r => r.Contains("ReduceTime")) > before, 5f));
			// Show_New_Info is cleared once the pop-up is closed, so another find can show.
			Assert.False(GameObject.Find("mainControl").GetComponent<Main_Control>().Show_New_Info);
		}
	}

	// The pot tapped the moment its mandrake is ripe.
	[Fact]
	public void HarvestAll_HarvestsTheReadyFlowersOfAPot()
	{
		// Money starts at 0, so after the harvest the label equals a single payout. Pod 2 is still
		// an hour from ripe and pod 3 ripens in 3 s.
		using (Player p = Kit.EnterMain("gardener", a => { a.Money = 0; Growing(a, 2, 1, 3600); Growing(a, 3, 2, 3); }, 0.5f))
		{
			UntilRipe(p, 3);
			GameObject pot = GameObject.Find("Pot1");
			// One tap on the pot harvests every ready flower of it. CheckHarvest turns false once
			// none are left.
			Assert.Equal("", p.Do("send Garden_Pot/Pot1 TouchedPot"));
			// The weed in 1, the growing 2 passed, the mandrake in 3, the weed in 4.
			Assert.True(p.WaitUntil(() => !pot.GetComponent<Garden_Harvest_All>().CheckHarvest(), 5f));
			// Only mandrake 2 is paid, since the growing pod 2 is passed over.
			int coin = Equip_Skill.GetHarvestCoin(msystem.GetMandrakeData("0", "2")["coin"].ToInt(), "0");
			Assert.Equal(coin.ToString(), Text("main_top/label_coins"));
			Assert.Equal(1, msystem.GetMandCount(0, 2));
			lock (p.Server.State)
				Assert.Equal(coin, p.Server.State.Accounts.Values.Single().Money);
		}
	}

	[Fact]
	public void OpenPot_BuysPotFourForStarsWithoutTheIllustrations()
	{
		// With 100 stars and a buy-now price of 80, the account ends at 20 stars.
		using (Player p = Kit.EnterMain("gardener", a => a.Star = 100, 0.5f))
		{
			p.Send("Garden_Pot/PotBuy4", "OnClick");
			GameObject open = Kit.Last("panel_open_pot");
			Assert.Equal("show_win", Kit.State(open));
			// Three illustrations are asked for, none owned: the buy-now price in stars.
			Assert.Equal(string.Format(Kit.T(275), 3), Kit.Text(open, "label_condition"));
			// With no illustrations owned, the coin button is hidden and only the star price is
			// offered.
			Assert.False(open.transform.Find("button_buy_coin").gameObject.activeSelf);
			Assert.Equal("80", Kit.Text(open, "button_buy_star/price"));
			Assert.Equal("", p.Do("send panel_open_pot(Clone)/button_buy_star OnClick"));
			Kit.Confirm(p);
			// Pot 4's cool-time record exists only once the purchase has gone through.
			Assert.True(p.WaitUntil(() => msystem.LoadCoolTime(Memory.Instance.pot_id[4]) != null, 5f));
			p.Wait(0.2f);
			Assert.Equal("20", Text("main_top/label_stars"));
			// The buy button object for pot 4 is gone after the purchase.
			Assert.Null(Player.Find("Garden_Pot/PotBuy4"));
			lock (p.Server.State)
			{
				ServerState.Account a = p.Server.State.Accounts.Values.Single();
				Assert.Equal(20, a.Star);
				// The server stores 1001 as the new pot's item id.
				Assert.Equal(1001, a.CoolTimes[Memory.Instance.pot_id[4]].ItemId);
			}
		}
	}

	// Rain
	[Fact]
	public void Sprinkler_RainsWhenChargedAndStartsCharging()
	{
		using (Player p = Kit.EnterMain("gardener", a => Growing(a, 1, 1, 3600), 0.5f))
		{
			// The server creates each account with a charged sprinkler, so its FSM starts in
			// start_ani.
			Assert.Equal("start_ani", GameObject.Find("0_Sprinkler").GetComponent<PlayMakerFSM>().ActiveStateName);
			p.Send("Garden_Items/0_Sprinkler", "RainBtnTouch");
			Assert.True(p.WaitUntil(() => GameObject.Find("0_Sprinkler").GetComponent<PlayMakerFSM>().ActiveStateName == "stop_ani", 5f));
			// Row id 1 of db_garden_items holds the level-1 reduce_time and regen_time.
			Dictionary<string, string> level = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_garden_items", "id", "1")[0];
			// The flower lost reduce_time; the sprinkler charges for regen_time again.
			double left = (DateTime.Parse(msystem.LoadFlowerTime("1")[2]) - DateTime.Now).TotalSeconds;
			// The bounds allow 5 s for the time spent since setup and 1 s for the whole-second end
			// time.
			Assert.InRange(left, 3600 - level["reduce_time"].ToInt() - 5, 3600 - level["reduce_time"].ToInt() + 1);
			// The server's charge length equals regen_time run through
			// Equip_Skill.GetSprinklerCoolTime.
			lock (p.Server.State)
				Assert.Equal(Equip_Skill.GetSprinklerCoolTime(level["regen_time"].ToInt(), "0"), p.Server.State.Accounts.Values.Single().CoolTimes[1].Length);
			// Charging: a tap opens its info window instead.
			Assert.True(DateTime.Parse(msystem.LoadCoolTime(1)[2]) > DateTime.Now);
		}
		// No sprinkler record from the server (the server makes one with each account): the first
		// level starts charging.
		using (Player p = Kit.EnterMain("gardener", a => a.CoolTimes.Remove(1), 0.5f))
		{
			// Index 3 of the cool-time record is the level; the client sets it to 1 and gives it a
			// future end.
			Assert.Equal("1", msystem.LoadCoolTime(1)[3]);
			Assert.True(DateTime.Parse(msystem.LoadCoolTime(1)[2]) > DateTime.Now);
		}
	}

	// The pot's seed (a 1 s random seed after the tutorial) has run out.
	static void Ended(Account a, int pot)
	{
		// Moving the start 10 s back makes a 1 s seed's time run out by setup.
		a.CoolTimes[Memory.Instance.pot_id[pot]].Start = DateTime.Now.AddSeconds(-10);
	}

	// Yes on the newest confirm window of that kind (panel_confirm_money, panel_confirm_2); second: its second button.
	static void Yes(Player p, string panel, bool second = false)
	{
		// Kit.Opened finds the newest window with that name, and the button name decides which
		// answer is given.
		Kit.Press(p, Kit.Opened(p, panel), second ? "ConfirmYes2" : "ConfirmYes");
	}

	// The seed list of a pot whose seed has run out (Garden_Pot.TouchedPot), a seed slot tapped.
	static GameObject SeedDetail(Player p, int pot, int slot)
	{
		// Only a pot whose seed has run out opens Shop_PotList on a tap, so callers mark it Ended
		// first.
		p.Send("Garden_Pot/Pot" + pot, "TouchedPot");
		Kit.Opened(p, "Shop_PotList");
		p.Send("Shop_PotList(Clone)/Panel_Drag/Object_Grid/seed" + slot, "OnClick");
		// The detail view is read after 0.2 s, giving the click time to fill it.
		p.Wait(0.2f);
		return Player.Find("Shop_PotList(Clone)/Object_Detail_view");
	}

	// An owned seed and a group seed (random, for stars)
	[Fact]
	public void Plant_AnOwnedSeedFreeAndAGroupSeedForStars()
	{
		// Illusts.Add(2) makes seed 2 owned. Pots 2 and 3 have run out, and 10 stars pay for the
		// 5-star group seed.
		using (Player p = Kit.EnterMain("gardener", a => { a.Illusts.Add(2); a.Star = 10; Ended(a, 2); Ended(a, 3); }, 0.5f))
		{
			// Pot 2's seed has run out; slot 3 is seed 2 (after the two random seeds).
			GameObject detail = SeedDetail(p, 2, 3);
			Assert.Equal(msystem.LoadSeedDataString("2", "name".toLocalizingExtension()), Kit.Text(detail, "name"));
			Assert.Equal(Kit.T(34), Kit.Text(detail, "have_label_1"));
			p.Send("Shop_PotList(Clone)/Object_Detail_view", "BuyItem");
			// Index 3 of the pot record is the planted seed and index 4 a flag: "0" for the owned
			// seed here, "1" for the group and event seeds below.
			Assert.True(p.WaitUntil(() => msystem.LoadCoolTime(Memory.Instance.pot_id[2])[3] == "2", 5f));
			Assert.Equal("0", msystem.LoadCoolTime(Memory.Instance.pot_id[2])[4]);
			Assert.Equal(string.Format(Kit.T(37), msystem.LoadSeedDataString("2", "name".toLocalizingExtension())), Kit.AlertText(p));
			Assert.Equal("close_win", Kit.State(Kit.Last("Shop_PotList")));

			// Pot 3: the group seed (slot 1) costs 5 stars and grows seed 1, 2 or 3 for its sinsundo.
			SeedDetail(p, 3, 1);
			p.Send("Shop_PotList(Clone)/Object_Detail_view", "BuyItem");
			Yes(p, "panel_confirm");
			Assert.True(p.WaitUntil(() => msystem.LoadCoolTime(Memory.Instance.pot_id[3])[4] == "1", 5f));
			Assert.Equal("5", Text("main_top/label_stars"));
			string[] pot = msystem.LoadCoolTime(Memory.Instance.pot_id[3]);
			Assert.Contains(pot[3], new[] { "1", "2", "3" });
			// The bounds leave 10 s of slack below the hour of growth and 1 s above it.
			Assert.InRange((DateTime.Parse(pot[2]) - DateTime.Now).TotalSeconds, 3590, 3601);
			lock (p.Server.State)
			{
				Assert.Equal(5, Kit.Me(p).Star);
				Assert.Equal(2, Kit.Me(p).CoolTimes[Memory.Instance.pot_id[2]].ItemId);
				// On the server a group seed is stored as 1000 plus the seed it grew, while an
				// owned seed is stored as itself.
				Assert.Equal(1000 + int.Parse(pot[3]), Kit.Me(p).CoolTimes[Memory.Instance.pot_id[3]].ItemId);
			}
		}
	}

	// The free event seed
	[Fact]
	public void Plant_TheEventSeedOnceForFree()
	{
		// The fourth EnterMain argument changes the server state. Here it adds a type-1 event with
		// ExecuteId 4 and key 77, and the detail below shows seed 4.
		using (Player p = Kit.EnterMain("gardener", a => Ended(a, 2), 0.5f, s => s.Events.Add(new ServerState.ServerEvent { EventType = 1, ExecuteId = 4, EventKey = 77 })))
		{
			// The event manager lists the seed event only after it has loaded it from the server.
			Assert.True(p.WaitUntil(() => UnDisposableObjectsManager.m_EventManager.m_list_evtstate_Seed.Count == 1, 5f));
			// After the two random seeds, slot 2 is the event seed.
			GameObject detail = SeedDetail(p, 2, 2);
			Assert.Equal(msystem.LoadSeedDataString("4", "name".toLocalizingExtension()), Kit.Text(detail, "name"));
			Assert.Equal(Kit.T(374), Kit.Text(detail, "have_label_1"));
			p.Send("Shop_PotList(Clone)/Object_Detail_view", "BuyItem");
			// Planting uses up the event, and the event manager's seed list empties.
			Assert.True(p.WaitUntil(() => UnDisposableObjectsManager.m_EventManager.m_list_evtstate_Seed.Count == 0, 5f));
			string[] pot = msystem.LoadCoolTime(Memory.Instance.pot_id[2]);
			Assert.Equal("1", pot[4]);
			Assert.Contains(pot[3], new[] { "1", "2", "3" });
			lock (p.Server.State)
			{
				// The server records key 77 as used and stores the plant as 2000 plus the grown
				// seed.
				Assert.Contains(77, Kit.Me(p).UsedEventKeys);
				Assert.Equal(2000 + int.Parse(pot[3]), Kit.Me(p).CoolTimes[Memory.Instance.pot_id[2]].ItemId);
			}
		}
	}

	[Fact]
	public void BuySeed_UnlocksItForCoinsThenPlantsIt()
	{
		// Seed 2 is not owned here, so its detail shows a buy button: 1000 coins less 300 leaves
		// 700.
		using (Player p = Kit.EnterMain("gardener", a => { a.Money = 1000; Ended(a, 2); }, 0.5f))
		{
			GameObject detail = SeedDetail(p, 2, 3);
			Assert.True(detail.transform.Find("buy_seed_btn").gameObject.activeSelf);
			Assert.Equal("300", Kit.Text(detail, "buy_seed_price_value"));
			p.Send("Shop_PotList(Clone)/Object_Detail_view", "BuyItem");
			Yes(p, "panel_confirm");
			// Owned now; "plant it now?"
			GameObject ask = Kit.Opened(p, "panel_confirm_2");
			// By the time the plant-now question shows, the coins are already spent and the seed
			// is owned on the client.
			Assert.Equal("700", Text("main_top/label_coins"));
			Assert.True(msystem.CheckSeedItem("2"));
			Kit.Press(p, ask, "ConfirmYes");
			Assert.True(p.WaitUntil(() => msystem.LoadCoolTime(Memory.Instance.pot_id[2])[3] == "2", 5f));
			lock (p.Server.State)
			{
				Assert.Contains(2, Kit.Me(p).Illusts);
				Assert.Equal(700, Kit.Me(p).Money);
				Assert.Equal(2, Kit.Me(p).CoolTimes[Memory.Instance.pot_id[2]].ItemId);
			}
		}
	}

	// Pot 1 (seed 1 from the tutorial) with its four flowers growing: a tap opens its info window.
	static GameObject PotInfo(Player p)
	{
		// The tap opens pot info only while all of pot 1's flowers are growing, so callers set
		// them with PotGrowing.
		p.Send("Garden_Pot/Pot1", "TouchedPot");
		return Kit.Opened(p, "Garden_Pot_info");
	}

	static void PotGrowing(Account a)
	{
		// Flowers 1 to 4 each grow mandrake 1 for an hour.
		for (int f = 1; f <= 4; f++) Growing(a, f, 1, 3600);
	}

	[Fact]
	public void RareMandrake_BoughtForStarsOnceTheGroupIsMastered()
	{
		// Mandrakes 1 to 3 are each recorded 10 times in the normal book, and the rare button's
		// background shows UI_Btn_normal.
		using (Player p = Kit.EnterMain("gardener", a => { a.Star = 30; PotGrowing(a); for (int i = 1; i <= 3; i++) Account.Inc(a.BookNormal, i, 10); }, 0.5f))
		{
			GameObject info = PotInfo(p);
			Assert.Equal("UI_Btn_normal", info.transform.Find("Object_Button_BG").GetComponent<tk2dSprite>().CurrentSprite.name);
			p.Send("Garden_Pot_info(Clone)", "GetRareMandrake");
			Yes(p, "panel_confirm_money");
			// The rare mandrake goes to book 1 rather than BookNormal; 30 stars less the price
			// leaves 10.
			Assert.True(p.WaitUntil(() => msystem.GetMandCount(1, 1) == 1, 5f));
			Assert.Equal("10", Text("main_top/label_stars"));
			Assert.Equal("close_win", Kit.State(info));
			lock (p.Server.State)
			{
				Assert.Equal(10, Kit.Me(p).Star);
				Assert.Equal(1, Account.Get(Kit.Me(p).Book(1), 1));
			}

			// Its new-find pop-up stays through a garden tap; once it is closed the next find can show.
			Assert.True(p.WaitUntil(() => Kit.State(Kit.Last("NewFind_Mandrake")) == "show_win", 5f));
			// The tap while the pop-up is showing raises no error.
			Assert.Equal("", p.Do("send Garden_Pot/Pot1 TouchedPot"));
			Assert.Equal("", p.Do("send NewFind_Mandrake(Clone)/Button_Close OnClick"));
			Assert.True(p.WaitUntil(() => !GameObject.Find("mainControl").GetComponent<Main_Control>().Show_New_Info, 1f));
		}
	}

	static GameObject PotSkins(Player p)
	{
		// The skin list opens from the pot info window, so both windows are opened in this order.
		PotInfo(p);
		p.Send("Garden_Pot_info(Clone)", "ChangePotImage");
		return Kit.Opened(p, "Garden_Pot_List");
	}

	[Fact]
	public void PotSkin_BuysTheGoldPotAndPutsItOn()
	{
		// With 600 coins, skin 5 at 500 leaves 100. The first click buys it through
		// panel_confirm_money, and the second puts it on through panel_confirm.
		using (Player p = Kit.EnterMain("gardener", a => { a.Money = 600; PotGrowing(a); }, 0.5f))
		{
			GameObject list = PotSkins(p);
			// Skin 5, the gold pot, is for sale.
			Assert.Equal("500", Kit.Text(list, "m_grid/5/lock/buy_item/price"));
			p.Send("Garden_Pot_List(Clone)/m_grid/5", "OnClick");
			Yes(p, "panel_confirm_money");
			Assert.True(p.WaitUntil(() => !list.transform.Find("m_grid/5/lock").gameObject.activeSelf, 5f));
			Assert.Equal("100", Text("main_top/label_coins"));
			p.Send("Garden_Pot_List(Clone)/m_grid/5", "OnClick");
			Yes(p, "panel_confirm");
			// Skin 5 shows as the pot_3 sprite.
			Assert.Equal("pot_3", GameObject.Find("Pot1").GetComponent<tk2dSprite>().CurrentSprite.name);
			Assert.Equal("close_win", Kit.State(list));
			lock (p.Server.State)
			{
				// The server records the skin as illustration 12.
				Assert.Contains(12, Kit.Me(p).Illusts);
				Assert.Equal(100, Kit.Me(p).Money);
			}
		}
	}

	// The server's balance differs (511): it is read again and the window closes.
	[Fact]
	public void PotSkin_ResyncsTheBalanceTheServerDisagreesWith()
	{
		// The server's money is changed to 900 after the list opens, so the client still expects
		// 600 when it buys.
		using (Player p = Kit.EnterMain("gardener", a => { a.Money = 600; PotGrowing(a); }, 0.5f))
		{
			GameObject list = PotSkins(p);
			lock (p.Server.State)
				Kit.Me(p).Money = 900;
			p.Send("Garden_Pot_List(Clone)/m_grid/5", "OnClick");
			Yes(p, "panel_confirm_money");
			// On the mismatch the list closes and alert text 105 shows.
			Assert.True(p.WaitUntil(() => Kit.State(list) == "close_win", 5f));
			Assert.Equal(Kit.T(105), Kit.AlertText(p));
			// The client takes the server's 900; no purchase is made, so illustration 12 is not
			// added.
			Assert.Equal("900", Text("main_top/label_coins"));
			lock (p.Server.State)
				Assert.DoesNotContain(12, Kit.Me(p).Illusts);
		}
	}

	static GameObject SprinklerInfo(Player p)
	{
		// While the sprinkler is charging, the tap opens its info window instead of raining.
		p.Send("Garden_Items/0_Sprinkler", "RainBtnTouch");
		return Kit.Opened(p, "Garden_item_info");
	}

	/// <summary>
	/// The sprinkler's FSM state tells charged (start_ani) from charging.
	/// </summary>
	static string SprinklerState()
	{
		return GameObject.Find("0_Sprinkler").GetComponent<PlayMakerFSM>().ActiveStateName;
	}

	// Upgrade
	[Fact]
	public void Sprinkler_UpgradesWhileChargingAndComesBackCharged()
	{
		// SetCoolTime(1, 1, 3600) leaves a level-1 sprinkler charging for an hour. The upgrade
		// costs 500 of the 600 coins.
		using (Player p = Kit.EnterMain("gardener", a => { a.Money = 600; a.SetCoolTime(1, 1, 3600); }, 0.5f))
		{
			Assert.NotEqual("start_ani", SprinklerState());
			GameObject info = SprinklerInfo(p);
			Assert.Equal("500", Kit.Text(info, "btn_upgrade_price_value"));
			p.Send("Garden_item_info(Clone)", "TouchedUpgradeBtn");
			Yes(p, "panel_confirm");
			// Index 3 of cool time 1 is the level, and it becomes 2.
			Assert.True(p.WaitUntil(() => msystem.LoadCoolTime(1)[3] == "2", 5f));
			p.Wait(0.1f);
			Assert.Equal("100", Text("main_top/label_coins"));
			// The upgrade ends the charge: the FSM returns to start_ani and the server's
			// RestSeconds is not above 0.
			Assert.Equal("start_ani", SprinklerState());
			Assert.Equal("sprinkler_2", GameObject.Find("0_Sprinkler").GetComponent<tk2dSprite>().CurrentSprite.name);
			lock (p.Server.State)
			{
				Assert.Equal(2, Kit.Me(p).CoolTimes[1].ItemId);
				Assert.True(Kit.Me(p).CoolTimes[1].RestSeconds <= 0);
				Assert.Equal(100, Kit.Me(p).Money);
			}
		}
	}

	// Recharge now (the top level has no upgrade)
	[Fact]
	public void Sprinkler_RechargesNowForAStar()
	{
		// Level 3 has no upgrade, so the window shows only the star recharge, which takes 1 of the
		// 5 stars.
		using (Player p = Kit.EnterMain("gardener", a => { a.Star = 5; a.SetCoolTime(1, 3, 3600); }, 0.5f))
		{
			GameObject info = SprinklerInfo(p);
			Assert.True(info.transform.Find("btn_use_eru").gameObject.activeSelf);
			Assert.False(info.transform.Find("btn_upgrade").gameObject.activeSelf);
			p.Send("Garden_item_info(Clone)", "TouchedReduceCooltimeBtn");
			Yes(p, "panel_confirm");
			Assert.True(p.WaitUntil(() => SprinklerState() == "start_ani", 5f));
			Assert.Equal("4", Text("main_top/label_stars"));
			lock (p.Server.State)
			{
				Assert.True(Kit.Me(p).CoolTimes[1].RestSeconds <= 0);
				Assert.Equal(4, Kit.Me(p).Star);
			}
		}
	}

	// Skin
	[Fact]
	public void SprinklerSkin_IsBoughtAndPutOn()
	{
		// Skin 2 costs 10 of the 15 stars. The server records it as illustration 11, and the
		// sprinkler shows sprinkler_skin_2.
		using (Player p = Kit.EnterMain("gardener", a => { a.Star = 15; a.SetCoolTime(1, 3, 3600); }, 0.5f))
		{
			GameObject info = SprinklerInfo(p);
			p.Send("Garden_item_info(Clone)/m_grid/2", "OnClick");
			Yes(p, "panel_confirm_money");
			Assert.True(p.WaitUntil(() => !info.transform.Find("m_grid/2/lock").gameObject.activeSelf, 5f));
			Assert.Equal("5", Text("main_top/label_stars"));
			p.Send("Garden_item_info(Clone)/m_grid/2", "OnClick");
			Yes(p, "panel_confirm");
			Assert.Equal("sprinkler_skin_2", GameObject.Find("0_Sprinkler").GetComponent<tk2dSprite>().CurrentSprite.name);
			Assert.Equal("close_win", Kit.State(info));
			lock (p.Server.State)
				Assert.Contains(11, Kit.Me(p).Illusts);
		}
	}

	[Fact]
	public void GardenBackground_IsBoughtPreviewedAndInstalled()
	{
		// Background 8 costs 20 of the 25 stars.
		using (Player p = Kit.EnterMain("gardener", a => a.Star = 25, 0.5f))
		{
			p.Send("Garden_MainBg/GardenBG_EditBtn", "ChangeGardenBG");
			GameObject list = Kit.Opened(p, "GardenBG_List");
			p.Send("GardenBG_List(Clone)/m_grid_bg/8", "OnClick");
			Yes(p, "panel_confirm_money");
			Assert.True(p.WaitUntil(() => !list.transform.Find("m_grid_bg/8/lock").gameObject.activeSelf, 5f));
			Assert.Equal("5", Text("main_top/label_stars"));

			// The second button previews it, the first installs it.
			p.Send("GardenBG_List(Clone)/m_grid_bg/8", "OnClick");
			// On panel_confirm_2 the second button previews and the first installs, as the two
			// clicks here show.
			Yes(p, "panel_confirm_2", true);
			GameObject prev = Kit.Opened(p, "GardenBG_Prev");
			Assert.Equal(OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_item_skins", "id", "8")[0]["name".toLocalizingExtension()], Kit.Text(prev, "m_item_name"));
			p.Send("GardenBG_List(Clone)/m_grid_bg/8", "OnClick");
			Yes(p, "panel_confirm_2");
			Assert.True(p.WaitUntil(() => Kit.State(list) == "close_win", 5f));
			// Installing sets garden_bg_id to "1", and the garden background uses Memory's loaded
			// collection itself.
			Assert.Equal("1", Memory.Instance.garden_bg_id);
			Assert.Same(Memory.Instance.Asset_garden_bg_col, GameObject.Find("Garden_MainBg").GetComponent<Garden_Background>().obj_bg.Collection);
			lock (p.Server.State)
				Assert.Contains(13, Kit.Me(p).Illusts);
		}
	}

	// The server gives the login day after the last claimed one.
	[Fact]
	public void DailyReward_ClaimsTheDaysCoins()
	{
		// The last claimed day is 2, so the window offers day 3: day 2's check is in aready and
		// day 3's is not yet.
		using (Player p = Kit.EnterMain("gardener", a => { a.Money = 0; a.LoginRewardDay = 2; }, 0.5f))
		{
			GameObject win = Kit.Last("daily_reward");
			Assert.Equal(Kit.T(84).Replace("/d", "3"), Kit.Text(win, "msg"));
			Assert.Equal("aready", Kit.State(win.transform.Find("grid/day2/check").gameObject));
			Assert.NotEqual("aready", Kit.State(win.transform.Find("grid/day3/check").gameObject));
			Assert.Equal("", p.Do("send daily_reward(Clone)/ok_btn OnClick"));
			// The ok button moves day 3's check to get right away. The coins arrive once
			// DRewardRecv is 1.
			Assert.Equal("get", Kit.State(win.transform.Find("grid/day3/check").gameObject));
			Assert.True(p.WaitUntil(() => Memory.Instance.DRewardRecv == 1, 5f));
			// Alert text 85 fills /d with the day, /t with text 87 and /c with the 300 coins.
			Assert.Equal(Kit.T(85).Replace("/d", "3").Replace("/t", Kit.T(87)).Replace("/c", "300"), Kit.AlertText(p));
			Assert.Equal("300", Text("main_top/label_coins"));
			lock (p.Server.State)
			{
				Assert.Equal(300, Kit.Me(p).Money);
				// The server adds the 300 coins and records day 3 as claimed.
				Assert.Equal(3, Kit.Me(p).LoginRewardDay);
			}
		}
	}

	// Claimed today: no window.
	[Fact]
	public void DailyReward_OnlyOnceADay()
	{
		// A claim time of now counts as claimed today, so no daily_reward window is made.
		using (Player p = Kit.EnterMain("gardener", a => a.LoginRewardLast = DateTime.Now, 0.5f))
			Assert.Null(Kit.Last("daily_reward"));
	}

	[Fact]
	public void Ladybug_GivesItsCoinsWhenTapped()
	{
		// SetCoolTime(10, 1, 0) leaves the ladybug with no wait. The 600 s limit covers however
		// many delay_time rolls it takes to appear.
		using (Player p = Kit.EnterMain("gardener", a => { a.Money = 0; a.SetCoolTime(10, 1, 0); }, 0.5f))
		{
			// Every delay_time the bug shows on a roll of prob.
			Assert.True(p.WaitUntil(() => Player.Find("Garden_Ladybug/SkelBug") != null, 600f));
			// The payout row is the db_ladybug_list entry whose id comes from
			// Equip_Skill.GetBugID.
			Dictionary<string, string> row = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_ladybug_list", "id", Equip_Skill.GetBugID(0, "0"))[0];
			Assert.Equal("", p.Do("send Garden_Ladybug Touched"));
			// The bug's SkelBug child goes away after the tap. The coins and the server's cooltime
			// then equal the row's coin and cooltime.
			Assert.True(p.WaitUntil(() => Player.Find("Garden_Ladybug/SkelBug") == null, 5f));
			Assert.Equal(row["coin"], Text("main_top/label_coins"));
			lock (p.Server.State)
			{
				ServerState.Account a = p.Server.State.Accounts.Values.Single();
				Assert.Equal(row["coin"].ToInt(), a.Money);
				Assert.Equal(row["cooltime"].ToInt(), a.CoolTimes[10].Length);
			}
		}
	}

	// The garden by the time of day
	[Fact]
	public void Garden_ShowsDayOrNightByTheHour()
	{
		using (Player p = Kit.EnterMain(wait: 0.5f))
		{
			int hour = DateTime.Now.Hour;
			// Day means day_start_time <= hour < night_start_time, both hours read from the
			// settings.
			bool day = msystem.SettingLoad("day_start_time").ToInt() <= hour && hour < msystem.SettingLoad("night_start_time").ToInt();
			// Day plays BGM 0 with sunshine and Garden_BG_0, and night plays BGM 5 with the bug
			// flies and Garden_BG_1.
			Assert.Equal(day ? 0 : 5, Memory.Instance.MainBGM_Play_ID);
			Assert.Equal(day, GameObject.Find("Garden_MainBg").transform.Find("Fx_Garden_Sunshine").gameObject.activeSelf);
			Assert.Equal(!day, GameObject.Find("Garden_MainBg").transform.Find("Fx_Garden_BugFly").gameObject.activeSelf);
			Assert.Equal(day ? "Garden_BG_0" : "Garden_BG_1", GameObject.Find("Garden_MainBg").GetComponent<Garden_Background>().obj_bg.CurrentSprite.name);
		}
	}
}
