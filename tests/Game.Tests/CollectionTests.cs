/*
 * Drives the main scene's collection screens through a test player, from the mandrake,
 * illustration and story books to the mandrake details and the collection rewards. Each fact
 * enters 4_main with account records seeded on the server by a lambda. It then opens a window from
 * the top bar counters or the menu panel and taps through it. Grid cells, labels, sprites and
 * Memory or server state are checked after each step. The helpers only locate windows and cells,
 * and Kit.Opened hands back the window the tap produced. Reads of the server account are taken
 * under a lock on p.Server.State.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The collection books, the story readers, the viewers and the collection rewards in 4_main.
public class CollectionTests
{
	/// <summary>
	/// Looks up a cell by a relative path such as "0/3" under the window's Object_Grid/List; a
	/// missing path makes Find return null and the .gameObject access throws.
	/// </summary>
	static GameObject Item(GameObject win, string path)
	{
		return win.transform.Find("Object_Grid/List/" + path).gameObject;
	}

	// The top bar's book counters (Menu_Top.OpenCollectionBool with the pressed counter).
	static GameObject OpenFromTop(Player p, string counter, string book)
	{
		// GameObject.Find only sees active objects, so the top bar must be showing when this runs.
		GameObject top = GameObject.Find("main_top");
		// SendMessage calls OpenCollectionBool on the top bar's components and passes the pressed
		// counter's own GameObject, which is how the handler knows which book to open.
		top.SendMessage("OpenCollectionBool", top.transform.Find(counter).gameObject);
		return Kit.Opened(p, book);
	}

	static GameObject OpenFromMenu(Player p, string entry, string window)
	{
		// The menu panel is opened first, then the newest Menu_Panel instance is fetched so the
		// tap lands on the panel just created, not on an older copy.
		p.Send("sceneControl", "Open_Menu_Panel");
		Kit.Tap(p, Kit.Last("Menu_Panel").transform.Find("MenuGrid/" + entry).gameObject);
		return Kit.Opened(p, window);
	}

	//============================================================================
	// Mandrake book by category; the avatar picker
	//============================================================================
	[Fact]
	public void MandrakeBook_ShowsFoundMandrakesByCategoryAndPicksAnAvatar()
	{
		// The counter is expected to read "4/" plus the total from msystem, so the book must count
		// found mandrakes across all three seeded lists.
		using (Player p = Kit.EnterMain("collector", a => { a.BookNormal.AddRange(new[] { 0, 2, 1 }); a.BookRare.AddRange(new[] { 0, 1 }); a.BookMix.AddRange(new[] { 0, 1 }); }))
		{
			GameObject book = OpenFromTop(p, "Label_1_MandrakeCount", "CollectionBook_Mandrake");
			Assert.Equal("4/" + msystem.GetAllMandrakeTotalCount(), Kit.Text(book, "Label_Count"));
			// The normal category holds 3 list entries. Switching to the mix category gives 1, as
			// checked after the category tap.
			Assert.Equal(3, book.GetComponent<CollectionBook_Mandrake>().ListController.Capacity);
			Assert.True(Item(book, "0/1").GetComponent<CollectionBook_Icon>().touched);
			Assert.False(Item(book, "0/3").GetComponent<CollectionBook_Icon>().touched);
			Assert.Equal("mandrake_n_empty", Item(book, "0/3").GetComponent<tk2dBaseSprite>().CurrentSprite.name);
			Assert.True(Item(book, "0/4").activeSelf);		// rare 1, found
			Assert.False(Item(book, "1/4").activeSelf);		// rare 2, hidden until found

			// A category tap opens a new book instance (asserted NotSame), so every later lookup
			// must go through mix, not the old book.
			Kit.Tap(p, book.transform.Find("CategoriMenu/Button_2").gameObject);
			GameObject mix = Kit.Opened(p, "CollectionBook_Mandrake");
			Assert.NotSame(book, mix);
			Assert.True(mix.transform.Find("CategoriMenu/Button_2").GetComponent<UIToggle>().value);
			Assert.Equal(1, mix.GetComponent<CollectionBook_Mandrake>().ListController.Capacity);
			Assert.True(Item(mix, "0/1").GetComponent<CollectionBook_Icon>().touched);
			Assert.False(Item(mix, "0/2").GetComponent<CollectionBook_Icon>().touched);

			// The profile's avatar picker: the chosen icon goes back to Friend_Edit and the book closes.
			p.Send("sceneControl", "Open_FriendEdit_Panel");
			// OpenAvataList is invoked on the newest Friend_Edit window. This is the route by
			// which the book opens as an avatar picker rather than as a plain book.
			Kit.Press(p, Kit.Last("Friend_Edit"), "OpenAvataList");
			GameObject picker = Kit.Opened(p, "CollectionBook_Mandrake");
			Kit.Tap(p, Item(picker, "0/2"));
			Assert.Equal("close_win", Kit.State(picker));
			// Tapping cell "0/2" is expected to set the avatar id to "2", first in Memory, which
			// is waited on for up to 10 seconds. The server account then holds the same id.
			Assert.True(p.WaitUntil(() => Memory.Instance.user_avataid == "2", 10f));
			lock (p.Server.State) Assert.Equal("2", Kit.Me(p).Avata);
		}
	}

	//============================================================================
	// Illustration book; view an illustration
	//============================================================================
	[Fact]
	public void IllustrationBook_OpensAnUnlockedIllustrationWithItsVoice()
	{
		// These Explored records are expected to unlock 2 of the 4 illustrations, so the book
		// reads "2/4". Cell 0/1 is touched, 0/2 is not, and 0/4 is hidden.
		using (Player p = Kit.EnterMain("collector", a => a.Explored.AddRange(new[] { 0, 1, 0, 0, 0, 1 })))
		{
			GameObject book = OpenFromTop(p, "Label_2_IllustCount", "CollectionBook_Illust");
			Assert.Equal("2/4", Kit.Text(book, "Label_Count"));
			Assert.True(Item(book, "0/1").GetComponent<CollectionBook_Icon>().touched);
			Assert.False(Item(book, "0/2").GetComponent<CollectionBook_Icon>().touched);
			Assert.False(Item(book, "0/4").activeSelf);		// shown only once unlocked

			// Opening illustration 3 writes illust_3.png under the persistent data path, stores
			// "1" under its download version key and loads the voice bundle voice_illust_3.
			Kit.Tap(p, Item(book, "0/3"));
			GameObject view = Kit.Opened(p, "IllustScene");
			Assert.Equal("Illustration 3", Kit.Text(view, "info_text1"));
			Assert.Equal("Voice Actor 1", Kit.Text(view, "VoiceActor/VoiceActorName"));
			Assert.True(File.Exists(Path.Combine(p.PersistentDataPath, "illust_3.png")));
			Assert.Equal("1", Load.LoadString("DOWNLOADILLUSTVER3"));
			Assert.Equal("voice_illust_3", Memory.Instance.get_AssetBundle_VoiceDetail.name);

			// Button_Illust moves the viewer to state ui_on. Save is then given 2 seconds to reach
			// saveok before the viewer is closed.
			Kit.Tap(p, view.transform.Find("Button_Illust").gameObject);
			Assert.Equal("ui_on", Kit.State(view));
			Kit.Tap(p, view.transform.Find("Button_Save").gameObject);
			Assert.True(p.WaitUntil(() => Kit.State(view) == "saveok", 2f));
			Kit.Tap(p, view.transform.Find("Button_Close").gameObject);
			Assert.Equal("close_win", Kit.State(view));

			// Opened again: the picture comes from the cache.
			Kit.Tap(p, Item(book, "0/1"));
			Assert.Equal("Illustration 1", Kit.Text(Kit.Opened(p, "IllustScene"), "info_text1"));
		}
	}

	//============================================================================
	// Story book; read a story; sub-stories
	//============================================================================
	[Fact]
	public void StoryBook_ReadsAStoryToItsEndAndASubStory()
	{
		// CollectQuestsDone holds 1 here because the sub-story of reward row 0 is opened later in
		// this test. Claiming row 0 records quest 1, as the reward test shows.
		using (Player p = Kit.EnterMain("collector", a => { a.Explored.AddRange(new[] { 0, 1, 0, 0, 1 }); a.CollectQuestsDone.Add(1); }))
		{
			GameObject book = OpenFromMenu(p, "Menu_Icon_3", "CollectionBook_Story");
			Assert.Equal("2/6", Kit.Text(book, "Label_Count"));
			Assert.Equal("Group 1 Stories", Kit.Text(Item(book, "0"), "title"));
			// Row 1 of the story list shows the title of its first story; the second story's label
			// stays hidden until it is unlocked.
			Assert.Equal("story_title_1", Kit.Text(Item(book, "1"), "grid/1/cnt"));
			Assert.False(Item(book, "1/grid/2/cnt").activeSelf);

			Kit.Tap(p, Item(book, "1/grid/1"));
			GameObject story = Kit.Opened(p, "Story_Panel");
			Assert.Equal("Story 1", Kit.Text(story, "Object_Title_title"));
			Kit.Tap(p, story.transform.Find("Button_Start").gameObject);
			// Once the story has faded in, its first page shows.
			Assert.True(p.WaitUntil(() => Kit.Text(story, "Object_Story_Panel/Object_Story_Talk") == "Story 1, page 1." + Environment.NewLine + "Hello, collector.", 10f));
			// Each tap on the story panel moves to the next page. The second page names the
			// speaker as the player, and the next tap brings up the finish panel.
			Kit.Tap(p, story.transform.Find("Object_Story_Panel").gameObject);
			Assert.Equal("collector", Kit.Text(story, "Object_Story_Panel/Object_Story_Name"));
			Kit.Tap(p, story.transform.Find("Object_Story_Panel").gameObject);
			Assert.True(story.transform.Find("Object_Finish_Panel").gameObject.activeSelf);
			Kit.Tap(p, story.transform.Find("Object_Finish_Panel/Button_Finish").gameObject);
			Assert.Equal("close_win", Kit.State(story));

			// The sub-story of a claimed collection reward.
			GameObject rewards = OpenFromMenu(p, "Menu_collection_reward", "CollectionReward_Panel");
			Kit.Tap(p, Item(rewards, "0/Button_SubStory"));
			// The sub-story window is taken with Kit.Last, and its start button is waited on
			// because it only shows after the window has set itself up.
			GameObject sub = Kit.Last("Story_SubStory");
			Assert.Equal("Side Story 1", Kit.Text(sub, "obj_Title/lbl_Title"));
			Assert.True(p.WaitUntil(() => sub.transform.Find("btn_Start").gameObject.activeSelf, 5f));
			Kit.Tap(p, sub.transform.Find("btn_Start").gameObject);
			Transform lines = sub.transform.Find("Content_Panel/GridContent");
			Assert.True(p.WaitUntil(() => lines.childCount == 2, 5f));		// the narration goes on by itself
			// Two play taps add one more content line and the end line, which gives the four
			// children listed below, with the end marker last.
			Kit.Tap(p, sub.transform.Find("btn_ContentPlay").gameObject);
			Kit.Tap(p, sub.transform.Find("btn_ContentPlay").gameObject);
			Assert.True(sub.transform.Find("btn_ContentEnd").gameObject.activeSelf);
			Assert.Equal(new[] { "SubStoryContent(Clone)", "SubStoryContent(Clone)", "SubStoryContent(Clone)", "SubStoryContentEnd(Clone)" },
				lines.Cast<Transform>().Select(t => t.name).ToArray());
			Assert.Equal("The garden is quiet today.", Kit.Text(lines.GetChild(0).gameObject, "TypeMsg/MsgText"));
			Assert.Equal("Water, please.", Kit.Text(lines.GetChild(2).gameObject, "TypeTalk/MandTalk"));
			Kit.Tap(p, sub.transform.Find("btn_ContentEnd").gameObject);
			// After the end tap, a short wait lets the window be destroyed. sub == null relies on
			// Unity's overloaded equality, which is true for a destroyed object even though the C#
			// reference is not null.
			p.Wait(0.1f);
			Assert.True(sub == null);
		}
	}

	//============================================================================
	// Mandrake details: stats, voices, animation, share
	//============================================================================
	[Fact]
	public void MandrakeDetail_ShowsStatsPlaysTheVoiceAndShares()
	{
		// Normal mandrake 1 sits at cell 0/1 and rare mandrake 1 at cell 0/4. The test opens both
		// to compare the two detail layouts.
		using (Player p = Kit.EnterMain("collector", a => { a.BookNormal.AddRange(new[] { 0, 4 }); a.BookRare.AddRange(new[] { 0, 1 }); }))
		{
			GameObject book = OpenFromTop(p, "Label_1_MandrakeCount", "CollectionBook_Mandrake");
			Kit.Tap(p, Item(book, "0/1"));
			GameObject detail = Kit.Opened(p, "MandrakeDetail");
			Assert.Equal("Mandrake 1", Kit.Text(detail, "label_name"));
			// The master label must equal text 151 formatted with 4 and 10f, so both numbers come
			// from the seeded normal record.
			Assert.Equal(string.Format(msystem.TextLoad(151), 4, 10f), Kit.Text(detail, "normal_only/label_master"));
			Assert.False(detail.transform.Find("obj_voice_actor").gameObject.activeSelf);
			Assert.False(detail.transform.Find("grid_panel/star2").gameObject.activeSelf);
			Assert.False(Memory.Instance.get_AssetBundle_MandrakeDetail == null);
			Kit.Tap(p, detail.transform.Find("Button_Close").gameObject);
			// Once closed, it lets go of the mandrake's bundle.
			Assert.True(p.WaitUntil(() => Memory.Instance.get_AssetBundle_MandrakeDetail == null, 5f));

			// The rare mandrake's details hide the normal_only group and show a voice actor.
			// Tapping that actor loads the bundle voice_detail_r_1.
			Kit.Tap(p, Item(book, "0/4"));
			detail = Kit.Opened(p, "MandrakeDetail");
			Assert.Equal("Rare Mandrake 1", Kit.Text(detail, "label_name"));
			Assert.False(detail.transform.Find("normal_only").gameObject.activeSelf);
			Assert.Equal("Voice Actor 1", Kit.Text(detail, "obj_voice_actor/label_voice_actor"));
			Kit.Tap(p, detail.transform.Find("obj_voice_actor").gameObject);
			Assert.True(p.WaitUntil(() => Memory.Instance.get_AssetBundle_VoiceDetail != null && Memory.Instance.get_AssetBundle_VoiceDetail.name == "voice_detail_r_1", 10f));

			// The animation button moves the details to show_clip. The animation object's FSM
			// string ani_touch then names the clip, here rare_1_3.
			Kit.Tap(p, detail.transform.Find("btn_play_animation").gameObject);
			Assert.True(p.WaitUntil(() => Kit.State(detail) == "show_clip", 10f));
			Assert.Equal("rare_1_3", detail.transform.Find("obj_play_animation").GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmString("ani_touch").Value);

			// Storage turned off in the phone's settings: the share is refused.
			Environment.SetEnvironmentVariable("GAME_WRITE_EXTERNAL_STORAGE", "denied");
			try
			{
				// An empty reply from p.Do means the click was delivered. The refusal then appears
				// as the answer text 594.
				Assert.Equal("", p.Do("send MandrakeDetail(Clone)/Button_SNS OnClick"));
				Assert.Equal(Kit.T(594), Kit.Answer(p));
			}
			finally { Environment.SetEnvironmentVariable("GAME_WRITE_EXTERNAL_STORAGE", null); }

			// Shared: the framed picture goes to the share sheet (the SNS stand-in logs) and is dismissed on return.
			StringWriter log = new StringWriter();
			// The console is redirected so the share's log lines can be searched. The finally
			// block restores it, so an exception in the tap cannot leave the output captured.
			TextWriter console = Console.Out;
			Console.SetOut(log);
			try
			{
				Kit.Tap(p, detail.transform.Find("Button_SNS").gameObject);
			}
			finally { Console.SetOut(console); }
			Assert.Contains("share image TwitterShareMandrakeRare 1 (Rare Mandrake 1)", log.ToString());
			Assert.Contains("[AndroidNative] share:", log.ToString());
			Assert.Null(Kit.Last("SNS_ScreenShot"));
		}
	}

	//============================================================================
	// Collection goals with gauges; claim a reward
	//============================================================================
	[Fact]
	public void CollectionRewards_ShowTheGaugesAndAClaimRedrawsItsRow()
	{
		// Row 0's goal is met in full (gauge 3 at 100%). Row 1 has one goal met and one at 0%, so
		// only row 0 can be claimed.
		using (Player p = Kit.EnterMain("collector", a => { a.BookNormal.AddRange(new[] { 0, 3, 3, 3 }); a.BookRare.AddRange(new[] { 0, 1 }); }))
		{
			// The money value at index 1 of the user data is read before the claim, so the check
			// after it can expect exactly 500 more.
			int money = msystem.LoadUserData()[1];
			GameObject panel = OpenFromMenu(p, "Menu_collection_reward", "CollectionReward_Panel");
			Assert.Equal("0/3", Kit.Text(panel, "Label_Count"));
			Assert.Equal("100%", Kit.Text(Item(panel, "0"), "3/gauge/cnt"));
			Assert.Equal("100%", Kit.Text(Item(panel, "1"), "1/gauge/cnt"));
			Assert.Equal("0%", Kit.Text(Item(panel, "1"), "2/gauge/cnt"));
			Assert.True(Item(panel, "1/2/cv").activeSelf);

			// An unmet row's reward and an unclaimed row's sub-story each raise an alert (texts
			// 471 and 536). Each alert must be closed before the next tap reaches the panel.
			Kit.Tap(p, Item(panel, "1/reward"));
			Assert.Equal(msystem.TextLoad(471), Kit.AlertText(p));
			Kit.CloseAlert(p);

			Kit.Tap(p, Item(panel, "0/Button_SubStory"));
			Assert.Equal(msystem.TextLoad(536), Kit.AlertText(p));
			Kit.CloseAlert(p);

			// Claiming row 0 opens the new-find window, adds 500 coins and shows the complete
			// mark. It also sets LoadCollectionReward[0], adds quest 1 on the server and turns the
			// sub-story button fully opaque.
			Kit.Tap(p, Item(panel, "0/reward"));
			Kit.Opened(p, "NewFind_Mandrake");
			Assert.Equal(money + 500, msystem.LoadUserData()[1]);
			Assert.True(Item(panel, "0/complete").activeSelf);
			Assert.True(Memory.Instance.LoadCollectionReward[0]);
			lock (p.Server.State) Assert.Contains(1, Kit.Me(p).CollectQuestsDone);
			Assert.Equal(1f, Item(panel, "0/Button_SubStory").GetComponent<tk2dBaseSprite>().color.a);

			// A second claim of the same row only raises alert 469.
			Kit.Tap(p, Item(panel, "0/reward"));
			Assert.Equal(msystem.TextLoad(469), Kit.AlertText(p));
		}
	}

	// A seed goal met after an unmet one leaves the reward closed (CollectionReward_SubStory).
	[Fact]
	public void CollectionRewards_AnUnmetSeedGoalKeepsTheRewardClosed()
	{
		// Illustration 3 meets row 2's second goal but not its first, so the gauges read 0% and
		// 100% and collectionTake stays false.
		using (Player p = Kit.EnterMain("collector", a => a.Illusts.Add(3)))
		{
			GameObject panel = OpenFromMenu(p, "Menu_collection_reward", "CollectionReward_Panel");
			Assert.Equal("0%", Kit.Text(Item(panel, "2"), "1/gauge/cnt"));
			Assert.Equal("100%", Kit.Text(Item(panel, "2"), "2/gauge/cnt"));
			Assert.False(Item(panel, "2/reward").GetComponent<CollectionReward_Reward>().collectionTake);

			CollectionReward_Reward reward = Item(panel, "2/reward").GetComponent<CollectionReward_Reward>();
			// GetReward is invoked directly on the reward component, and the alert must be 471,
			// the same one shown for an unmet row.
			Kit.Press(p, reward.gameObject, "GetReward");
			Assert.Equal(msystem.TextLoad(471), Kit.AlertText(p));
		}
	}
}
