using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Facebook.Unity.Example;
using UnityEngine;
using Xunit;

// The Facebook example menus, and the extras (tips, fades, effects, storage) where the game uses them.
public class ExtrasTests
{
	// A tap on a button of one of the example scene's menus; the menu as shown then.
	static string Press(Player p, string menu, string button)
	{
		Assert.Equal("", p.Do("send FacebookExample/" + menu + " Press " + button));
		return p.Do("show FacebookExample/" + menu);
	}

	// The SDK's example scene (the Player's --example start): each menu's buttons pressed, signed out and in by its main menu.
	[Fact]
	public void FacebookExampleMenus_AnswerThroughTheSignIn()
	{
		using (Player player = new Player())
		{
			player.Start("FacebookExample");
			Assert.Contains("AppLinks  [Get App Link] [Fetch Deferred App Link]  status=\"Ready\"", player.Do("show"));

			Press(player, "MainMenu", "FB.Init");
			Press(player, "MainMenu", "Logout");
			Assert.Contains("status=\"Error - Check log for details\"  response=\"Error Response: No current access token\"", Press(player, "AccessTokenMenu", "Refresh Access Token"));
			Press(player, "MainMenu", "Login");
			string token = Press(player, "AccessTokenMenu", "Refresh Access Token");
			Assert.Contains("status=\"Success - Check log for details\"", token);
			Assert.Contains(AccessToken.CurrentAccessToken.TokenString, token);

			Assert.Contains("status=\"Logged FB.AppEvent\"", Press(player, "AppEvents", "Log FB App Event"));
			Assert.StartsWith("You may see results showing up at https://www.facebook.com/analytics/" + FB.AppId, LogView.Events[0]);

			Press(player, "AppLinks", "Get App Link");
			Assert.Contains("status=\"Success - Check log for details\"  response=\"Success Response: {\"did_complete\":true}\"", Press(player, "AppLinks", "Fetch Deferred App Link"));
			Assert.Contains("AppLinkResult", LogView.Events[1]);
		}
	}

	// In 4_main a harvest shows the next pooled dust effect, and its particle timer hides it again.
	[Fact]
	public void Harvest_ShowsThePooledDustAndHidesItAgain()
	{
		using (Player p = Kit.EnterMain("duster", a =>
		{
			ServerState.Flower f = a.Flowers[1];
			f.MandrakeId = 1;
			f.Rare = 0;
			f.Start = DateTime.Now.AddSeconds(-5);
			f.GrowSeconds = f.OriginSeconds = 1;
		}))
		{
			List<GameObject> dust = null;
			Assert.True(p.WaitUntil(() => (dust = Engine.RootObjects.Where(o => o.name == "Fx_HarvestDust(Clone)").ToList()).Count == 16, 2f));
			Assert.True(p.WaitUntil(() => dust.All(d => !d.activeSelf), 2f));

			p.Send("Garden_Pot/Pot1/Flower1", "TouchedFlower");
			Assert.True(p.WaitUntil(() => dust[1].activeSelf, 5f));
			Assert.Equal(GameObject.Find("Garden_Pot/Pot1/Flower1").transform.position.z - 200f, dust[1].transform.position.z);
			p.Wait(1.1f);
			Assert.False(dust[1].activeSelf);
			Assert.Equal(16, Engine.RootObjects.Count(o => o.name == "Fx_HarvestDust(Clone)"));
		}
	}

	// The loading panel shows a random "[TIP]" of type 2, and after the row's wait the FSM's next round (ShowTip) another one.
	[Fact]
	public void LoadingPanel_ShowsTipsOfItsType()
	{
		using (Player player = new Player())
		{
			Kit.ToTitle(player);
			player.Send("mainControl", "ShowLoading");
			GameObject tip = Player.Find("panel_loading(Clone)/label_tip");
			List<string> tips = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tip", "type", "2").Values.Select(r => "[TIP] " + r["tip"]).ToList();
			Assert.Contains(tip.GetComponent<UILabel>().text, tips);
			tip.GetComponent<UILabel>().text = "";
			player.Wait(6f + Player.FrameTime);
			Assert.Contains(tip.GetComponent<UILabel>().text, tips);
		}
	}

	// The game-start chain's download display shows the type 1 tips, row 0 first.
	[Fact]
	public void DownloadTip_ShowsItsFirstRow()
	{
		using (Player player = new Player())
		{
			Kit.ToTitle(player);
			Kit.Press(player, Kit.Nickname(player, "tipreader"), "Start_Guest");
			Kit.Confirm(player);
			UILabel tip = null;
			Assert.True(player.WaitUntil(() => (tip = Player.Find("DownloadData/label_tip")?.GetComponent<UILabel>()) != null && tip.text != "", 10f));
			List<string> rows = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tip", "type", "1").Values.Select(r => r["tip"]).ToList();
			Assert.Equal(rows[0], tip.text);
		}
	}

	// FadeInOut: after the delay the sprites go from origin to target over the fade-in, then the callback; no fade at all is refused.
	[Fact]
	public void FadeInOut_FadesAfterTheDelayThenCallsBack()
	{
		using (Player player = new Player())
		{
			GameObject go = Scenes.Obj("fade");
			SpriteRenderer parent = go.AddComponent<SpriteRenderer>();
			SpriteRenderer child = Scenes.Child<SpriteRenderer>(go, "child");
			FadeInOut fade = go.AddComponent<FadeInOut>();
			bool done = false;
			fade.Init_Set_and_Play(0.5f, 1f, 0f, 0f, 0f, 1f, () => done = true);
			player.Wait(0.45f);
			Assert.Equal(0f, child.color.a);
			player.Wait(0.55f);
			Assert.InRange(child.color.a, 0.4f, 0.6f);
			Assert.False(done);
			player.Wait(0.6f);
			Assert.Equal(1f, parent.color.a);
			Assert.True(done);

			done = false;
			fade.Init_Set_and_Play(0f, 0f, 0f, 0f, 1f, 0f, () => done = true);
			player.Wait(0.5f);
			Assert.Equal(1f, child.color.a);
			Assert.False(done);
		}
	}
}
