/*
 * Drives a Player through game start, from the logo scene to the update scene and the title panel,
 * and checks each branch on the way. Each test shapes `player.Server.State` before calling
 * `Start`, because the start reads that state: a server value, the listed app versions, failing
 * bundles or notices. Each branch is checked through the windows it opens, the state of their
 * PlayMakerFSM, and the URLs or quit request it leaves on `Engine`. The assembly attribute runs
 * tests one at a time, since they all read static state such as `Engine`, `GameObject.Find` and
 * `Kit.Last`.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The logo, the version gate, the bundle update and the notices, from the Player's start.
public class StartTests
{
	[Fact]
	public void Launch_FadesTheLogoAndLoadsTheUpdateScene()
	{
		using (Player player = new Player())
		{
			player.Start();
			// Half a second in, the logo scene is still active; 2 seconds more and its logo
			// texture is shown.
			player.Wait(0.5f);
			Assert.Equal("0_logo", Engine.ActiveSceneName);
			player.Wait(2f);
			Assert.True(GameObject.Find("logo/GalsaTraLogo_Texture").activeSelf);
			Assert.True(player.WaitUntil(() => Engine.ActiveSceneName == "1_update", 10f));
			Assert.True(player.WaitUntil(() => GameObject.Find("TitlePanel") != null, 10f));
		}
	}

	[Fact]
	public void VersionGate_MaintenanceShowsTheServerStateAndClosingQuits()
	{
		using (Player player = new Player())
		{
			// This is set before `Start`, so the version check reads "2"; with it the test expects
			// the server-state window and no title panel.
			player.Server.State.ServerValue = "2";
			player.Start();
			Assert.True(player.WaitUntil(() => Kit.Last("panel_serverstate") != null, 15f));
			PlayMakerFSM fsm = Kit.Last("panel_serverstate").GetComponent<PlayMakerFSM>();
			Assert.True(player.WaitUntil(() => fsm.ActiveStateName == "show_win", 5f));
			Assert.Null(GameObject.Find("TitlePanel"));
			// The send must come back empty, and the quit button then sets `Engine.QuitRequested`.
			Assert.Equal("", player.Do("send panel_serverstate(Clone)/btn_gamequit OnClick"));
			Assert.True(Engine.QuitRequested);
		}
	}

	[Fact]
	public void VersionGate_UnlistedAppVersionAsksForTheStore()
	{
		using (Player player = new Player())
		{
			// With the list empty, the running app version cannot be listed, so the alert sends
			// the player to the store link.
			player.Server.State.ListedAppVersions.Clear();
			player.Start();
			Assert.True(player.WaitUntil(() => Kit.Last("panel_alert") != null, 15f));
			Kit.AllowContacts(player);
			Assert.True(player.WaitUntil(() => Kit.State(Kit.Last("panel_alert")) == "show_win", 15f));
			Assert.Equal(msystem.TextLoad(611), Kit.Text(Kit.Last("panel_alert"), "Label_Content"));
			Kit.CloseAlert(player);
			Assert.Contains(msystem.SettingLoad("store_link"), Engine.OpenedUrls);
			Assert.Null(GameObject.Find("TitlePanel"));
		}
	}

	[Fact]
	public void Update_DownloadsTheBundlesAndRetriesAFailedOne()
	{
		using (Player player = new Player())
		{
			// This bundle fails until it is removed from the list below; closing the alert then
			// retries the download.
			player.Server.State.FailingBundles.Add("icon_mix.unity3d");
			player.Start();
			Assert.True(player.WaitUntil(() => Kit.Last("panel_alert") != null, 15f));
			Kit.AllowContacts(player);
			Assert.True(player.WaitUntil(() => Kit.State(Kit.Last("panel_alert")) == "show_win", 15f));
			Assert.Equal(msystem.TextLoad(612), Kit.Text(Kit.Last("panel_alert"), "Label_Content"));
			// While the failed download waits, the "show" dump still holds a DownloadData line
			// with a "(1/" progress count.
			Assert.Contains("DownloadData  \"" + msystem.TextLoad(613) + " (1/", player.Do("show"));

			player.Server.State.FailingBundles.Clear();
			Kit.CloseAlert(player);
			Assert.True(player.WaitUntil(() => GameObject.Find("TitlePanel") != null, 15f));
			// After the retry, the bundle file sits in the persistent data path and is recorded in
			// update_list.xml.
			Assert.True(File.Exists(Path.Combine(player.PersistentDataPath, "icon_mix.unity3d")));
			Assert.Contains("icon_mix.unity3d", File.ReadAllText(Path.Combine(player.PersistentDataPath, "update_list.xml")));
			Assert.DoesNotContain("DownloadData", player.Do("show"));
		}
	}

	[Fact]
	public void Notices_ShowLinkAndNotTodayIsRemembered()
	{
		// A fresh folder per run, shared by both players, so the not-today choice is carried to
		// the second launch.
		string data = Path.Combine(Path.GetTempPath(), "garden-notice-" + System.Guid.NewGuid().ToString("N"));
		using (Player player = new Player(null, RuntimePlatform.Android, data))
		{
			player.Server.State.Notices[0].Link = "https://example.invalid/event";
			// A second notice is added, so closing the first one shows the next notice in the same
			// window.
			player.Server.State.Notices.Add(new ServerState.Notice { FileName = "notice_2.png" });
			player.Start();
			Assert.True(player.WaitUntil(() => Kit.Last("panel_notice") != null && Kit.Last("panel_notice").GetComponent<PlayMakerFSM>().ActiveStateName == "show_win", 20f));
			player.Send("panel_notice(Clone)", "LinkNoticeBtn");
			Assert.Contains("https://example.invalid/event", Engine.OpenedUrls);
			player.Do("send panel_notice(Clone)/notoday_check OnClick");
			Assert.Contains("notoday_check  toggle=True", player.Do("show panel_notice(Clone)"));
			// Closed, the next notice shows in the same window; after the last the window goes away.
			Assert.Equal("", player.Do("send panel_notice(Clone) CloseWin"));
			Assert.True(player.WaitUntil(() => Kit.State(Kit.Last("panel_notice")) == "show_win", 5f));
			Assert.Equal("", player.Do("send panel_notice(Clone) CloseWin"));
			Assert.True(player.WaitUntil(() => Kit.Last("panel_notice") == null, 5f));
		}
		using (Player player = new Player(null, RuntimePlatform.Android, data))
		{
			player.Start();
			Assert.True(player.WaitUntil(() => GameObject.Find("TitlePanel") != null, 20f));
			// The extra second gives a late notice window time to appear before the test checks
			// that none opened.
			player.Wait(1f);
			Assert.Null(Kit.Last("panel_notice"));
		}
	}
}
