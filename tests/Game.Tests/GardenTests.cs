using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Syderex.CodeExtensions;
using Account = ServerState.Account;
using UnityEngine;
using Xunit;

// Jobs 13-27: the main screen and the garden (4_main), from the Player's start.
public class GardenTests
{
	// A guest that finished the tutorial, its server account changed by setup, started again
	// with its stored uuid into 4_main.
	static Player Enter(Action<ServerState.Account> setup = null)
	{
		GameServer server = GameServer.Start();
		string data = Path.Combine(Path.GetTempPath(), "garden-" + Guid.NewGuid().ToString("N"));
		using (Player first = new Player(server.BaseUrl, RuntimePlatform.Android, data))
		{
			Kit.NewGuest(first, "gardener");
			Kit.FinishTutorial(server, Memory.Instance.uuid);
		}
		lock (server.State)
			if (setup != null) setup(server.State.Accounts.Values.Single());
		Player p = new Player(server, data, RuntimePlatform.Android);
		Kit.ToTitle(p);
		Kit.Press(p, GameObject.Find("TitlePanel"), "Click_GameStart");
		Assert.True(p.WaitUntil(() => Engine.ActiveSceneName == "4_main" && GameObject.Find("main_top") != null, 30f), p.Show());
		p.Wait(0.5f);
		return p;
	}

	// A flower growing a normal mandrake for the given seconds.
	static void Growing(ServerState.Account a, int pod, int mandrake, int seconds)
	{
		ServerState.Flower f = a.Flowers[pod];
		f.MandrakeId = mandrake;
		f.Rare = 0;
		f.Start = DateTime.Now;
		f.GrowSeconds = f.OriginSeconds = seconds;
	}

	static string Text(string path)
	{
		GameObject go = Player.Find(path);
		tk2dTextMesh mesh = go.GetComponent<tk2dTextMesh>();
		return mesh != null ? mesh.text : go.GetComponent<UILabel>().text;
	}

	static string Text(GameObject window, string child)
	{
		GameObject go = window.transform.Find(child).gameObject;
		tk2dTextMesh mesh = go.GetComponent<tk2dTextMesh>();
		return mesh != null ? mesh.text : go.GetComponent<UILabel>().text;
	}

	// Job 13
	[Fact]
	public void MainScreen_ShowsCountsAndRechecksTheContentVersion()
	{
		using (Player p = Enter(a => { a.Money = 1234; a.Star = 56; Account.Inc(a.BookNormal, 1, 1); Account.Inc(a.BookNormal, 2, 1); }))
		{
			Assert.Equal("1234", Text("main_top/label_coins"));
			Assert.Equal("56", Text("main_top/label_stars"));
			Assert.Equal("2", Text("main_top/Label_1_MandrakeCount/count"));
			Assert.Equal("menu1", Memory.Instance.SetMenu);

			// The friend screen; a newer content version on the server asks to update and goes back to 1_update.
			p.Server.State.ContentVersion = "2";
			p.Send("main_bottom/menu5", "OnClick");
			Assert.Equal("menu5", Memory.Instance.SetMenu);
			Assert.Equal("screen_out", GameObject.Find("Main Camera").GetComponent<PlayMakerFSM>().ActiveStateName);
			Assert.True(p.WaitUntil(() => Kit.Last("panel_alert") != null && Kit.State(Kit.Last("panel_alert")) == "show_win", 5f));
			Assert.Equal(Kit.T(260), Kit.AlertText(p));
			Kit.CloseAlert(p);
			Assert.True(p.WaitUntil(() => Engine.ActiveSceneName == "1_update", 10f));
			Assert.Null(Memory.Instance.userkey);
		}
	}

	// Jobs 14, 15
	[Fact]
	public void GrowingFlower_ShowsTimeAndCansAndWateringShortensIt()
	{
		using (Player p = Enter(a => Growing(a, 1, 1, 3600)))
		{
			p.Send("Garden_Pot/Pot1/Flower1", "TouchedFlower");
			GameObject info = Kit.Last("Garden_Flower_info");
			Assert.Equal("show_win", Kit.State(info));
			p.Wait(0.2f);
			Assert.Matches(@"^0day 00:59:[0-9]{2}$", Text(info, "Object_timeTxt"));
			Assert.Equal("2", Text(info, "Object_need_watercount"));
			Assert.Equal("5", Text(info, "Object_have_watercount"));
			Assert.Equal(msystem.LoadSeedDataString(msystem.GetMandrakeData("0", "1")["group"], "name".toLocalizingExtension()), Text(info, "Object_titleTxt"));

			p.Send("Garden_Flower_info(Clone)", "UseWaterItem");
			Assert.True(p.WaitUntil(() => Kit.State(info) == "close_win", 5f));
			Assert.Equal(3, msystem.GetItemHaveCount(140));
			lock (p.Server.State)
				Assert.Equal(3, Account.Get(p.Server.State.Accounts.Values.Single().Inventory, 140));
			// Two cans of 30 minutes: the hour is gone and the flower is ready.
			Assert.True(p.WaitUntil(() => GameObject.Find("Pot1").GetComponent<Garden_Harvest_All>().harvest_check[0], 2f));
		}
	}

	// Job 16
	[Fact]
	public void Harvest_PaysCoinsShowsTheNewFindAndRainsOnClosing()
	{
		using (Player p = Enter(a => { a.Money = 100; Growing(a, 1, 1, 1); a.Flowers[1].Start = DateTime.Now.AddSeconds(-5); }))
		{
			int coin = Equip_Skill.GetHarvestCoin(msystem.GetMandrakeData("0", "1")["coin"].ToInt(), "0");
			p.Send("Garden_Pot/Pot1/Flower1", "TouchedFlower");
			Assert.True(p.WaitUntil(() => Kit.State(Kit.Last("NewFind_Mandrake")) == "show_win", 5f));
			Assert.Equal((100 + coin).ToString(), Text("main_top/label_coins"));
			Assert.Equal(1, msystem.GetMandCount(0, 1));
			Assert.Equal("1", Text("main_top/Label_1_MandrakeCount/count"));
			GameObject find = Kit.Last("NewFind_Mandrake");
			Assert.Equal(msystem.GetMandrakeData("0", "1")["character_name".toLocalizingExtension()], Text(find, "Object_info_name"));
			lock (p.Server.State)
			{
				ServerState.Account a = p.Server.State.Accounts.Values.Single();
				Assert.Equal(100 + coin, a.Money);
				Assert.Equal(1, Account.Get(a.BookNormal, 1));
				// The next plant of the pod: what the client rolled.
				Assert.Equal(msystem.LoadFlowerTime("1")[3], a.Flowers[1].MandrakeId.ToString());
			}

			// Closing the pop-up: the rain takes new_mandrake_rain_time off every flower.
			int before = p.Server.State.RequestLog.Count(r => r.Contains("ReduceTime"));
			p.Send("NewFind_Mandrake(Clone)", "CloseWin");
			p.Send("NewFind_Mandrake(Clone)", "AcceptRain");
			Assert.True(p.WaitUntil(() => p.Server.State.RequestLog.Count(r => r.Contains("ReduceTime")) > before, 5f));
			Assert.False(GameObject.Find("mainControl").GetComponent<Main_Control>().Show_New_Info);
		}
	}

	// Job 17
	[Fact]
	public void HarvestAll_HarvestsTheReadyFlowersOfAPot()
	{
		using (Player p = Enter(a => { a.Money = 0; Growing(a, 2, 1, 3600); Growing(a, 3, 2, 1); a.Flowers[3].Start = DateTime.Now.AddSeconds(-5); }))
		{
			GameObject pot = GameObject.Find("Pot1");
			p.Send("Garden_Pot/Pot1", "TouchedPot");
			Assert.Equal("harvest_all", pot.GetComponent<PlayMakerFSM>().ActiveStateName);
			// The FSM runs the four slots: the weed in 1, the growing 2 passed, the mandrake in 3, the weed in 4.
			string[] states = new string[4];
			for (int i = 1; i <= 4; i++)
			{
				pot.SendMessage("HarvestAllRun", i);
				states[i - 1] = pot.GetComponent<PlayMakerFSM>().ActiveStateName;
				p.Wait(0.5f);
			}
			Assert.Equal(new[] { "next_wait", "next_pass", "next_wait", "next_wait" }, states);
			int coin = Equip_Skill.GetHarvestCoin(msystem.GetMandrakeData("0", "2")["coin"].ToInt(), "0");
			Assert.Equal(coin.ToString(), Text("main_top/label_coins"));
			Assert.Equal(1, msystem.GetMandCount(0, 2));
			lock (p.Server.State)
				Assert.Equal(coin, p.Server.State.Accounts.Values.Single().Money);
		}
	}

	// Job 18
	[Fact]
	public void OpenPot_BuysPotFourForStarsWithoutTheIllustrations()
	{
		using (Player p = Enter(a => a.Star = 100))
		{
			p.Send("Garden_Pot/PotBuy4", "OnClick");
			GameObject open = Kit.Last("panel_open_pot");
			Assert.Equal("show_win", Kit.State(open));
			// Three illustrations are asked for, none owned: the buy-now price in stars.
			Assert.Equal(string.Format(Kit.T(275), 3), Text(open, "label_condition"));
			Assert.False(open.transform.Find("button_buy_coin").gameObject.activeSelf);
			Assert.Equal("80", Text(open, "button_buy_star/price"));
			p.Send("panel_open_pot(Clone)", "OpenStar");
			Kit.Confirm(p);
			Assert.True(p.WaitUntil(() => msystem.LoadCoolTime(Memory.Instance.pot_id[4]) != null, 5f));
			p.Wait(0.2f);
			Assert.Equal("20", Text("main_top/label_stars"));
			Assert.Null(Player.Find("Garden_Pot/PotBuy4"));
			lock (p.Server.State)
			{
				ServerState.Account a = p.Server.State.Accounts.Values.Single();
				Assert.Equal(20, a.Star);
				Assert.Equal(1001, a.CoolTimes[Memory.Instance.pot_id[4]].ItemId);
			}
		}
	}

	// Job 23: rain
	[Fact]
	public void Sprinkler_RainsWhenChargedAndStartsCharging()
	{
		using (Player p = Enter(a => Growing(a, 1, 1, 3600)))
		{
			Assert.Equal("start_ani", GameObject.Find("0_Sprinkler").GetComponent<PlayMakerFSM>().ActiveStateName);
			p.Send("Garden_Items/0_Sprinkler", "RainBtnTouch");
			Assert.True(p.WaitUntil(() => GameObject.Find("0_Sprinkler").GetComponent<PlayMakerFSM>().ActiveStateName == "stop_ani", 5f));
			Dictionary<string, string> level = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_garden_items", "id", "1")[0];
			// The flower lost reduce_time; the sprinkler charges for regen_time again.
			double left = (DateTime.Parse(msystem.LoadFlowerTime("1")[2]) - DateTime.Now).TotalSeconds;
			Assert.InRange(left, 3600 - level["reduce_time"].ToInt() - 5, 3600 - level["reduce_time"].ToInt() + 1);
			lock (p.Server.State)
				Assert.Equal(Equip_Skill.GetSprinklerCoolTime(level["regen_time"].ToInt(), "0"), p.Server.State.Accounts.Values.Single().CoolTimes[1].Length);
			// Charging: a tap opens its info window instead.
			Assert.True(DateTime.Parse(msystem.LoadCoolTime(1)[2]) > DateTime.Now);
		}
	}

	// Job 25
	[Fact]
	public void Ladybug_GivesItsCoinsWhenTapped()
	{
		using (Player p = Enter(a => { a.Money = 0; a.SetCoolTime(10, 1, 0); }))
		{
			GameObject bug = GameObject.Find("Garden_Ladybug");
			PlayMakerFSM fsm = bug.GetComponent<PlayMakerFSM>();
			// The FSM asks for a place after delay_time; the bug shows on a roll of prob.
			int tries = 0;
			do
			{
				bug.SendMessage("SetPos");
				p.Wait(0.05f);
			} while (fsm.ActiveStateName == "back" && ++tries < 40);
			Assert.Equal("next", fsm.ActiveStateName);
			Dictionary<string, string> row = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_ladybug_list", "id", Equip_Skill.GetBugID(0, "0"))[0];
			p.Send("Garden_Ladybug", "Touched");
			Assert.True(p.WaitUntil(() => fsm.ActiveStateName == "hide", 5f));
			Assert.Equal(row["coin"], Text("main_top/label_coins"));
			lock (p.Server.State)
			{
				ServerState.Account a = p.Server.State.Accounts.Values.Single();
				Assert.Equal(row["coin"].ToInt(), a.Money);
				Assert.Equal(row["cooltime"].ToInt(), a.CoolTimes[10].Length);
			}
		}
	}

	// Job 27: the garden by the time of day
	[Fact]
	public void Garden_ShowsDayOrNightByTheHour()
	{
		using (Player p = Enter())
		{
			int hour = DateTime.Now.Hour;
			bool day = msystem.SettingLoad("day_start_time").ToInt() <= hour && hour < msystem.SettingLoad("night_start_time").ToInt();
			Assert.Equal(day ? 0 : 5, Memory.Instance.MainBGM_Play_ID);
			Assert.Equal(day, GameObject.Find("Garden_MainBg").transform.Find("Fx_Garden_Sunshine").gameObject.activeSelf);
			Assert.Equal(!day, GameObject.Find("Garden_MainBg").transform.Find("Fx_Garden_BugFly").gameObject.activeSelf);
			Assert.Equal(day ? "Garden_BG_0" : "Garden_BG_1", GameObject.Find("Garden_MainBg").GetComponent<Garden_Background>().obj_bg.CurrentSprite.name);
		}
	}
}
