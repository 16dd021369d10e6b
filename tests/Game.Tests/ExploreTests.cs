/*
 * Exercises exploration in 4_main: the area map and its lists, expeditions started alone or with
 * friends picked in Select_Friend, and the running expedition window. It covers cancel, instant
 * finish for stars and collection with its story, the review state and the treasure walk with its
 * replay. Enter seeds an account that finished the tutorial. OpenMap, OpenArea, Row and Start
 * chain from the bottom menu to an expedition row and on into Tamhum_Gogo. Coin and star checks
 * are computed from values read before the action, such as 1000 - 50 + 100 after an expedition
 * costing 50 pays 100.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The exploration map and lists, expeditions alone and with friends, the review state, the treasure walk.
public class ExploreTests
{
	//============================================================================
	// The account and other players
	//============================================================================
	// 4_main with an account that finished the tutorial, changed on the server before it logs in.
	static Player Enter(Action<ServerState.Account> records = null)
	{
		// The caller's records run after RecommendDone is set, so a test can still change or
		// override anything on the account.
		return Kit.EnterMain("explorer", a => { a.RecommendDone = true; if (records != null) records(a); }, 1f);
	}

	//============================================================================
	// Screens
	//============================================================================
	// Bottom menu "menu3": the map, or the running expedition.
	static GameObject OpenMap(Player p)
	{
		// An empty reply means TouchedBtn was delivered; the newest Tamhum_Main is returned
		// without waiting for it to open.
		Assert.Equal("", p.Send("main_bottom", "TouchedBtn", "main_bottom/menu3"));
		return Kit.Last("Tamhum_Main");
	}

	static GameObject OpenArea(Player p, GameObject map, string area)
	{
		Kit.Tap(p, map, "area_list/" + area);
		return Kit.Opened(p, "Tamhum_List");
	}

	static GameObject Row(GameObject list, string title)
	{
		// Only active rows are searched, matched on their Label_title. First throws
		// InvalidOperationException when no row has that title.
		return list.transform.Find("List").Cast<Transform>().First(r => r.gameObject.activeSelf && Kit.Text(r.gameObject, "Label_title") == title).gameObject;
	}

	//============================================================================
	// The map, an area's list, a locked expedition
	//============================================================================
	[Fact]
	public void Map_ShowsAreasAndListsAndTellsWhyAnExpeditionIsLocked()
	{
		using (Player p = Enter())
		{
			// Area 1 counts 2 expeditions. Area 3 counts 0 and uses the grey point sprite, and
			// area_4 is not shown at all.
			GameObject map = OpenMap(p);
			Kit.Opened(p, "Tamhum_Main");
			Assert.Equal("Meadow", Kit.Text(map, "area_list/1/Area_Name/Name"));
			Assert.Equal("2", Kit.Text(map, "area_list/1/count"));
			Assert.Equal("0", Kit.Text(map, "area_list/3/count"));
			Assert.Equal("UI_Point_Gray", map.transform.Find("area_list/3").GetComponent<tk2dBaseSprite>().CurrentSprite.name);
			Assert.False(Kit.Shown(map, "area_list/area_4"));

			GameObject list = OpenArea(p, map, "1");
			Assert.Equal("Meadow", Kit.Text(list, "Label_AreaTitle"));
			// Text 221 is filled with 2 and 2 for area 1 and with 0 and 1 for area 3.
			Assert.Equal(string.Format(Kit.T(221), 2, 2), Kit.Text(list, "Label_AreaCount"));
			GameObject row = Row(list, "Expedition 1");
			Assert.Equal("50", Kit.Text(row, "Condition_Frame/Label_price"));
			Assert.Equal(Kit.T(219), Kit.Text(row, "Button_Start/Label"));
			Assert.False(Kit.Shown(list, "List/2"));

			list = OpenArea(p, map, "3");
			Assert.Equal(string.Format(Kit.T(221), 0, 1), Kit.Text(list, "Label_AreaCount"));
			row = Row(list, "Expedition 7");
			Assert.Equal(Kit.T(220), Kit.Text(row, "Button_Start/Label"));
			// A locked expedition answers with three parts joined by Environment.NewLine: text 256
			// with the rare names, a blank line, then text 228 with 1 followed by the name of
			// expedition 6.
			Kit.Tap(p, row, "Button_Start");
			string nl = Environment.NewLine;
			Assert.Equal(string.Format(Kit.T(256), "Rare Title 3", "Rare Mandrake 3", "R3") + nl + nl + string.Format(Kit.T(228), 1) + nl + "Expedition 6", Kit.Answer(p));
		}
	}

	//============================================================================
	// Send a mandrake with friends through the picker
	//============================================================================
	// A tap on a slot's check in the picker: it picks the slot, or drops it again.
	static void Pick(Player p, int slot)
	{
		// The same click toggles the slot, so calling this twice on one slot drops the pick again.
		Assert.Equal("", p.Do("send Select_Friend(Clone)/Grid/slot_" + slot + "/check OnClick"));
	}

	[Fact]
	public void Expedition_TooPoorGoesToTheShopElseWithAFriendFromThePicker()
	{
		// With one star on the account, starting Expedition 3 raises confirm text 32, which is
		// declined before the affordable expedition is tried.
		using (Player p = Enter(a => a.Star = 1))
		{
			ServerState.Account buddy = Kit.Other(p, "buddy", true);
			Kit.Other(p, "stranger", false);
			GameObject list = OpenArea(p, OpenMap(p), "1");
			Kit.Tap(p, Row(list, "Expedition 3"), "Button_Start");
			Assert.Equal(Kit.T(32), Kit.Text(Kit.Last("panel_confirm"), "Label_Content"));
			Kit.Press(p, Kit.Last("panel_confirm"), "ConfirmNo");

			Kit.Tap(p, Row(list, "Expedition 1"), "Button_Start");
			GameObject picker = Kit.Opened(p, "Select_Friend");
			// The picker allows 1 friend, and the player's own reduction is 5. The stranger in
			// slot 0 saves 3.
			Assert.Equal(string.Format(Kit.T(229), 1, "5"), Kit.Text(picker, "Friend_Count_Max"));
			Assert.Equal("-5", Kit.Text(picker, "my_Info_Slot/my_reducetime"));
			Assert.Equal("stranger", Kit.Text(picker, "Grid/slot_0/user_name"));
			Assert.Equal("-3", Kit.Text(picker, "Grid/slot_0/value_time"));
			// A friend with a mandrake of the expedition's group saves twice its time.
			Assert.Equal("buddy", Kit.Text(picker, "Grid/slot_1/user_name"));
			Assert.Equal("-10", Kit.Text(picker, "Grid/slot_1/value_time"));
			Assert.False(Kit.Shown(picker, "Grid/slot_2"));

			// Picking both slots goes over the limit of 1, so confirm answers text 233. Dropping
			// slot 0 leaves only buddy picked.
			Pick(p, 0);
			Pick(p, 1);
			Assert.Contains("check  toggle=True", p.Do("show Select_Friend(Clone)/Grid/slot_1"));
			Kit.Tap(p, picker, "Button_Confirm");
			Assert.Equal(Kit.T(233), Kit.Answer(p));
			Pick(p, 0);
			Assert.Contains("check  toggle=False", p.Do("show Select_Friend(Clone)/Grid/slot_0"));
			Kit.Tap(p, picker, "Button_Confirm");
			// The confirm shows text 232 with 1 friend and 15, which matches the shown reductions
			// 5 and 10 added together.
			Assert.Equal(string.Format(Kit.T(232), 1, 15), Kit.Text(Kit.Last("panel_confirm"), "Label_Content"));
			Kit.Confirm(p);

			Assert.Equal(Kit.T(235), Kit.Answer(p));
			Assert.Null(Kit.Last("Tamhum_List"));
			// 950 is the 1000 starting coins less the price of 50 shown on Expedition 1's row.
			Assert.Equal(950, Kit.Me(p).Money);
			Assert.Equal("950", Kit.Text(GameObject.Find("main_top"), "label_coins"));
			lock (p.Server.State)
			{
				Assert.Equal(1, Kit.Me(p).Exploring.ExploreId);
				// Only buddy is recorded as a helper, because slot 0 was unpicked before
				// confirming.
				Assert.Equal(new[] { buddy.UserKey }, Kit.Me(p).Exploring.Helpers);
			}
			GameObject gogo = Kit.Opened(p, "Tamhum_Gogo");
			Assert.Equal("Expedition 1", Kit.Text(gogo, "Main_Label_TitleText"));
		}
	}

	//============================================================================
	// A running expedition: a member, a friend request, collecting; cancel, finish with stars
	//============================================================================
	// An expedition of the given row started from its list, through the picker when the row takes friends.
	static GameObject Start(Player p, string area, string title, int pick = -1)
	{
		// With a pick of 0 or more the row goes through the picker and its confirm. Otherwise the
		// expedition starts directly. Both routes end in answer 235 and the Tamhum_Gogo window.
		Kit.Tap(p, Row(OpenArea(p, OpenMap(p), area), title), "Button_Start");
		if (pick >= 0)
		{
			GameObject picker = Kit.Opened(p, "Select_Friend");
			Pick(p, pick);
			Kit.Tap(p, picker, "Button_Confirm");
			Kit.Confirm(p);
		}
		Assert.Equal(Kit.T(235), Kit.Answer(p));
		return Kit.Opened(p, "Tamhum_Gogo");
	}

	[Fact]
	public void RunningExpedition_InspectAMemberAskFriendshipAndCollect()
	{
		using (Player p = Enter())
		{
			ServerState.Account stranger = Kit.Other(p, "stranger", false);
			// The stranger fills picker slot 0 and becomes party member 2, which is tapped below
			// to send a friend request.
			GameObject gogo = Start(p, "1", "Expedition 1", 0);
			Assert.Equal(string.Format(Kit.T(266), "Title 1 Mandrake 1", "Meadow"), Kit.Text(gogo, "Main_Label_RewardText"));
			// Its 5 minutes are taken off by the mandrake's own time.
			Assert.True(p.WaitUntil(() => Kit.Shown(gogo, "Main_Button_Complete"), 5f));
			Assert.False(Kit.Shown(gogo, "Main_Button_Cancel"));

			Kit.Tap(p, gogo, "walk/party/2");
			Assert.Equal("show_friend", Kit.State(gogo));
			Assert.Equal("stranger", Kit.Text(gogo, "FriendInfo/FriendInfo_UserName"));
			Assert.True(Kit.Shown(gogo, "FriendInfo/FriendInfo_RequestButton"));
			Kit.Tap(p, gogo, "FriendInfo/FriendInfo_RequestButton");
			Assert.Equal(Kit.T(131), Kit.Answer(p));
			lock (p.Server.State) Assert.Contains(Kit.Me(p).UserKey, stranger.FriendRequests);
			Kit.Tap(p, gogo, "walk/party/1");
			Assert.False(Kit.Shown(gogo, "FriendInfo/FriendInfo_RequestButton"));

			// The picker's recommended player is kept until an expedition is collected.
			string cache = new SimpleAES().Encrypt("LFDFL");
			Assert.True(PlayerPrefs.HasKey(cache));
			Kit.Tap(p, gogo, "Main_Button_Complete");
			Assert.True(p.WaitUntil(() => Kit.State(Kit.Last("panel_confirm")) == "show_win", 10f));
			// The collection result nests text 246 with 100 coins, followed by texts 250 and 251,
			// inside text 245.
			Assert.Equal(string.Format(Kit.T(245), Environment.NewLine + string.Format(Kit.T(246), 100) + Environment.NewLine + Kit.T(250) + Environment.NewLine + Kit.T(251)),
				Kit.Text(Kit.Last("panel_confirm"), "Label_Content"));
			Assert.Equal(1000 - 50 + 100, Kit.Me(p).Money);
			Assert.Equal(1, msystem.LoadTamhumData(1));
			Assert.Null(Kit.Me(p).Exploring);
			Assert.False(PlayerPrefs.HasKey(cache));
			// Accepting the result closes Tamhum_Gogo and returns to the map. The reward story and
			// then illustration 1 follow.
			Kit.Press(p, Kit.Last("panel_confirm"), "ConfirmYes");
			Assert.Null(Kit.Last("Tamhum_Gogo"));
			Kit.Opened(p, "Tamhum_Main");

			// Its reward story, skipped, then its illustration.
			GameObject story = Kit.Opened(p, "Story_Panel");
			Kit.Tap(p, story.transform.Find("Button_Start").gameObject);
			Assert.True(p.WaitUntil(() => Kit.Text(story, "Object_Story_Panel/Object_Story_Talk") != "", 10f));
			Kit.Tap(p, story.transform.Find("Button_Skip").gameObject);
			Kit.Tap(p, story.transform.Find("Object_Finish_Panel/Button_Finish").gameObject);
			Assert.Equal("Illustration 1", Kit.Text(Kit.Opened(p, "IllustScene"), "info_text1"));
		}
	}

	[Fact]
	public void ExpeditionAlone_CancelThenFinishWithStars()
	{
		using (Player p = Enter())
		{
			// Expedition 3 is started alone, with no picker, and leaves 18 stars on the account.
			GameObject gogo = Start(p, "1", "Expedition 3");
			Assert.Equal(18, Kit.Me(p).Star);
			// 30 minutes less the avatar's 5.
			Assert.True(p.WaitUntil(() => Kit.Text(gogo, "Main_Label_RestTime").StartsWith("00:24:"), 5f), Kit.Text(gogo, "Main_Label_RestTime"));
			Assert.True(Kit.Shown(gogo, "Main_Button_Cancel"));

			// A confirmed cancel answers text 240, clears Exploring on the server and returns to
			// the map.
			Kit.Tap(p, gogo, "Main_Button_Cancel");
			Kit.Confirm(p);
			Assert.Equal(Kit.T(240), Kit.Answer(p));
			Assert.Null(Kit.Me(p).Exploring);
			Kit.Opened(p, "Tamhum_Main");

			gogo = Start(p, "1", "Expedition 3");
			// Instant finish costs 1 star, as the confirm shows. The expected 18 - 2 - 1 counts a
			// second start of Expedition 3 at 2 stars with no refund from the cancel.
			Kit.Tap(p, gogo, "Main_Button_Instance");
			GameObject money = Kit.Last("panel_confirm_money");
			Assert.Equal("1", Kit.Text(money, "Price_Value"));
			Kit.Press(p, money, "ConfirmYes");
			Assert.True(p.WaitUntil(() => Kit.State(Kit.Last("panel_confirm")) == "show_win", 10f));
			Assert.Equal(18 - 2 - 1, Kit.Me(p).Star);
			// The finish leaves one of item 141 both in the client's count and in the server
			// inventory.
			Assert.Equal(1, msystem.GetItemHaveCount(141));
			lock (p.Server.State) Assert.Equal(1, ServerState.Account.Get(Kit.Me(p).Inventory, 141));
		}
	}

	//============================================================================
	// The rate-the-app state
	//============================================================================
	[Fact]
	public void ReviewState_AskedWithTwentyMandrakesUntilAnswered()
	{
		// Mandrake ids 1 to 20 each get one entry in the normal book, which is what makes the map
		// request the review state.
		using (Player p = Enter(a => { for (int id = 1; id <= 20; id++) ServerState.Account.Inc(a.BookNormal, id, 1); }))
		{
			OpenMap(p);
			Kit.Opened(p, "Tamhum_Main");
			Assert.True(p.WaitUntil(() => Kit.Calls(p, "ajax_GetReviewState_V2.aspx") == 1, 10f));

			// The answer of the prompt (its window is not in the project): rated, ask again.
			typeof(Tamhum_Main).GetMethod("Result_RequestReview", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.Invoke(Kit.Last("Tamhum_Main").GetComponent<Tamhum_Main>(), new object[] { true, false });
			// Answering the prompt updates the review state on the server, which is waited on
			// here. It leaves DoNotAsk false and stores IsResponseReview locally.
			Assert.True(p.WaitUntil(() => Kit.Me(p).ReviewUpdated, 10f));
			Assert.False(Kit.Me(p).ReviewDoNotAsk);
			Assert.True(Load.LoadBool("IsResponseReview"));

			// After the answer, opening the map again must not repeat the request; the count is
			// still 1 a second later.
			OpenMap(p);
			Kit.Opened(p, "Tamhum_Main");
			p.Wait(1f);
			Assert.Equal(1, Kit.Calls(p, "ajax_GetReviewState_V2.aspx"));
		}
	}

	//============================================================================
	// The sweet-potato treasure walk
	//============================================================================
	// Every mandrake of the tables owned.
	static void AllMandrakes(ServerState.Account a)
	{
		// Kinds 0 to 2 are walked, and every row of a kind's table with get equal to "1" adds its
		// id once to that kind's book.
		for (int kind = 0; kind <= 2; kind++)
			foreach (var row in OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData(ServerTables.MandTable(kind), "get", "1").Values)
				ServerState.Account.Inc(a.Book(kind), int.Parse(row["id"]), 1);
	}

	static GameObject OpenWalk(Player p)
	{
		OpenMap(p);
		Kit.Tap(p, Kit.Opened(p, "Tamhum_Main"), "goguma");
		return Kit.Opened(p, "Tamhum_goguma_main");
	}

	// The replay plays itself, a second a step unless skipped, to its end and the reward list.
	static GameObject Replay(Player p, bool skip)
	{
		// A skipped replay gets 5 seconds to reach play_end and a full one 30. The reward list
		// counts as shown once its window's scale reaches 1.
		GameObject result = Kit.Opened(p, "Tamhum_Goguma_Result");
		if (skip) Kit.Tap(p, result, "ResultViewButton");
		Assert.True(p.WaitUntil(() => Kit.State(result.transform.Find("board/player_chara").gameObject) == "play_end", skip ? 5f : 30f), "the walk did not end");
		Assert.True(p.WaitUntil(() => result.transform.Find("ResultWindow").localScale.x == 1, 10f), "no reward list");
		return result;
	}

	// The sum of the reward list's rows named by the text (coins 87, stars 88 from the boxes).
	static int Gained(GameObject result, int text)
	{
		// Only active rows named by the text are summed; a count_label that is not a number makes
		// int.Parse throw.
		return result.transform.Find("ResultWindow/ResultGrid").Cast<Transform>().Where(r => r.gameObject.activeSelf && Kit.Text(r.gameObject, "name_label") == Kit.T(text))
			.Sum(r => int.Parse(Kit.Text(r.gameObject, "count_label")));
	}

	[Fact]
	public void TreasureWalk_ResetWalkRewardsThenReuseAWalkerForStars()
	{
		using (Player p = Enter(AllMandrakes))
		{
			GameObject walk = OpenWalk(p);
			// Opening the walk resets the hunt once on the server, which leaves the six slots 1 to
			// 6. Slot 0 shows the player and its count from text 430 with 10.
			Assert.Equal(1, Kit.Calls(p, "ajax_ResetTreasureHunt.aspx"));
			lock (p.Server.State) Assert.Equal(6, Kit.Me(p).TreasureHunt.Count(s => s.SlotIdx >= 1 && s.SlotIdx <= 6));
			Assert.Equal("explorer", Kit.Text(walk, "MandrakeGrid/0/slot_name/label_mandname"));
			Assert.Equal(string.Format(Kit.T(430), 10), Kit.Text(walk, "MandrakeGrid/0/slot_count/label_count"));
			Assert.True(Kit.Shown(walk, "MandrakeGrid/1/button_use"));

			// The step count comes from the setting for the grade of Memory's treasure mandrake 1.
			// For example, grade g reads treasure_move_count_grade g.
			Kit.Tap(p, walk, "MandrakeGrid/1/button_use/button");
			string grade = Memory.Instance.TreasureMandrakeList[1]["grade"];
			int steps = int.Parse(msystem.SettingLoad("treasure_move_count_grade" + grade));
			Assert.Equal(string.Format(Kit.T(432), steps), Kit.Text(Kit.Last("panel_confirm"), "Label_Content"));
			int money = Kit.Me(p).Money;
			Kit.Confirm(p);
			GameObject result = Replay(p, true);
			Assert.Equal(steps + " / " + steps, Kit.Text(result, "RestWalkCount"));
			Assert.Equal((steps * 10).ToString(), Kit.Text(result, "GetCoinCount"));
			GameObject coins = result.transform.Find("ResultWindow/ResultGrid").Cast<Transform>().Select(t => t.gameObject).First(r => Kit.Text(r, "name_label") == Kit.T(452));
			Assert.Equal((steps * 10).ToString(), Kit.Text(coins, "count_label"));
			// Coins grow by 10 per step plus any coin boxes, which Gained sums from the rows named
			// by text 87.
			Assert.Equal(money + steps * 10 + Gained(result, 87), Kit.Me(p).Money);
			Kit.Tap(p, result, "ResultWindow/Button_Close");
			Assert.Equal(Kit.Me(p).Money.ToString(), Kit.Text(GameObject.Find("main_top"), "label_coins"));

			// A used walker shows only the reuse button when the walk is opened again. Its price
			// is read from the try-again setting for the same grade.
			walk = OpenWalk(p);
			Assert.False(Kit.Shown(walk, "MandrakeGrid/1/button_use"));
			Assert.True(Kit.Shown(walk, "MandrakeGrid/1/button_reuse"));
			Kit.Tap(p, walk, "MandrakeGrid/1/button_reuse/button");
			int price = int.Parse(msystem.SettingLoad("treasure_try_again_cost_grade" + grade));
			GameObject confirm = Kit.Last("panel_confirm_money");
			Assert.Equal(price.ToString(), Kit.Text(confirm, "Price_Value"));
			int stars = Kit.Me(p).Star;
			Kit.Press(p, confirm, "ConfirmYes");
			result = Replay(p, false);
			// The reuse is paid in stars, so the balance is the earlier stars less the price plus
			// the star boxes summed by text 88. Grid row 1 is then checked as server slot 2.
			Assert.Equal(stars - price + Gained(result, 88), Kit.Me(p).Star);
			lock (p.Server.State) Assert.True(Kit.Me(p).TreasureHunt.Single(s => s.SlotIdx == 2).Complete);
		}
	}
}
