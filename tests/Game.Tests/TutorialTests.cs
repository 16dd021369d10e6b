using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The first-run tutorial in 3_tutorial and the context tutorial pages.
public class TutorialTests
{
	// The open dialogue's close button (closed dialogues stay with their button hidden).
	static GameObject DialogueButton()
	{
		return Player.Find("Tutorial_Main(Clone)/btn_close");
	}

	// Taps through the dialogue pages and tap targets until the scene changes; returns the steps whose dialogue showed.
	static List<int> PressThrough(Player p)
	{
		List<int> steps = new List<int>();
		for (int n = 0; n < 200 && Engine.ActiveSceneName == "3_tutorial"; n++)
		{
			GameObject story = Kit.Last("Story_Panel");
			if (DialogueButton() != null)
			{
				if (!steps.Contains(Memory.Instance.Tutorail_step)) steps.Add(Memory.Instance.Tutorail_step);
				Kit.Tap(p, DialogueButton());
			}
			else if (GameObject.Find("Tutorial_Focus(Clone)") != null)
				Kit.Tap(p, GameObject.Find("Tutorial_Focus(Clone)"));
			else if (Kit.State(story) == "show_win")
				PlayStory(p, story);
			else
				p.Wait(0.2f);
		}
		return steps;
	}

	// The tutorial's story: start, page to the end, finish; its close then reports back (step 11).
	static void PlayStory(Player p, GameObject story)
	{
		Kit.Tap(p, story, "Button_Start");
		UILabel talk = story.transform.Find("Object_Story_Panel/Object_Story_Talk").GetComponent<UILabel>();
		Assert.True(p.WaitUntil(() => talk.text.EndsWith("Hello, tutor."), 10f), "story did not start");
		GameObject finish = story.transform.Find("Object_Finish_Panel").gameObject;
		while (!finish.activeSelf) Kit.Tap(p, story, "Object_Story_Panel");
		Kit.Tap(p, finish, "Button_Finish");
		Assert.Equal("close_win", Kit.State(story));
	}

	[Fact]
	public void FirstRun_PressedThroughToMainWithPotsTimed_NextStartGoesStraightToMain()
	{
		GameServer server = GameServer.Start();
		string data = Path.Combine(Path.GetTempPath(), "garden-tuto-" + System.Guid.NewGuid().ToString("N"));
		using (Player p = new Player(server.BaseUrl, RuntimePlatform.Android, data))
		{
			Kit.NewGuest(p, "tutor");
			Assert.True(p.WaitUntil(() => DialogueButton() != null, 10f), "no tutorial dialogue");
			Assert.NotNull(Memory.Instance.VoiceTutorial["voice_tuto_16"]);
			Assert.Equal("voice_tuto_1", GameObject.Find("soundControl").GetComponent<System_Sound>().Last_Voice);
			int before = server.State.RequestLog.Count;

			// Every step but 10 (which step 9 places directly) shows its dialogue; the story reports back to step 11.
			Assert.Equal(Enumerable.Range(1, 16).Where(i => i != 10), PressThrough(p));
			Assert.Equal("4_main", Engine.ActiveSceneName);
			lock (server.State)
			{
				ServerState.Account a = server.State.Accounts.Values.Single(x => x.Nick == "tutor");
				Assert.Equal(new[] { 1800, 1, 1 }, new[] { 5, 6, 7 }.Select(pot => a.CoolTimes[pot].Length));
				Assert.All(new[] { 5, 6, 7 }, pot => Assert.Equal(1001, a.CoolTimes[pot].ItemId));
				// Fetch, register the first untimed pot, fetch again... until all three are timed.
				string get = "ajax_GetCooltimeData_v2.aspx", add = "ajax_AddNewCoolTime.aspx";
				Assert.Equal(new[] { get, add, get, add, get, add, get }, server.State.RequestLog.Skip(before).Take(7));
			}
		}
		using (Player again = new Player(server, data))
		{
			Kit.ToTitle(again);
			Kit.Press(again, GameObject.Find("TitlePanel"), "Click_GameStart");
			Assert.True(again.WaitUntil(() => Engine.ActiveSceneName == "4_main", 30f), "no main scene");
		}
	}

	[Fact]
	public void ContextTutorial_PagesToTheEndThenTellsTheCallerOnce()
	{
		using (Player p = Kit.EnterMain("pager"))
		{
			p.Wait(1f);
			Kit.Press(p, GameObject.Find("main_bottom/menu6"), "OnClick");
			GameObject dialogue = Kit.Last("Tutorial_Main");
			Assert.Equal("show_win", Kit.State(dialogue));
			UILabel text = dialogue.transform.Find("label_text").GetComponent<UILabel>();
			Assert.Equal("Tutorial step 18.", text.text);

			Kit.Press(p, DialogueButton(), "OnClick");
			Assert.Equal("Tutorial step 18, page 2.", text.text);
			Kit.Press(p, DialogueButton(), "OnClick");
			Assert.Equal("close_win", Kit.State(dialogue));
			Assert.Equal("Tip for step 18.", Kit.Last("Notification_Win").GetComponentInChildren<UILabel>().text);
			Assert.Equal(1, (int)Storage.Load("TUTO_ID_18", 0));

			// Told once, it does not show again.
			Kit.Press(p, GameObject.Find("main_bottom/menu1"), "OnClick");
			Kit.Press(p, GameObject.Find("main_bottom/menu6"), "OnClick");
			Assert.Equal("menu6", Memory.Instance.SetMenu);
			Assert.Same(dialogue, Kit.Last("Tutorial_Main"));
		}
	}
}
