using System.Linq;
using UnityEngine;
using Xunit;

// The town (and its characters), its editor, and combining in 4_main.
public class TownTests
{
	static GameObject OpenTown(Player p)
	{
		Assert.Equal("", p.Send("main_bottom", "TouchedBtn", "main_bottom/menu4"));
		return Kit.Opened(p, "House_Panel");
	}

	//============================================================================
	// The town; a house's info; the mix town's block info; the characters walk and talk.
	//============================================================================
	[Fact]
	public void Town_ShowsHousesOfOwnedGroupsAndTheirInfo()
	{
		// Mandrakes 1 and 2 of group 1, 4 of group 2, 7 of group 3; mix mandrake 1.
		using (Player p = Kit.EnterMain("mayor", a => { a.BookNormal.AddRange(new[] { 0, 1, 1, 0, 1, 0, 0, 1 }); a.BookMix.AddRange(new[] { 0, 1 }); }, 1f))
		{
			GameObject town = OpenTown(p);
			Transform build = town.transform.Find("obj_build");
			Assert.Equal(string.Format(Kit.T(446), 3), Kit.Text(town, "lbl_set_house_count"));
			Assert.Equal("Group 1", Kit.Text(build.GetChild(0).gameObject, "sign/Label_group"));
			Assert.Equal("Mandrake 1\nMandrake 2\n" + string.Format(Kit.T(226), "3") + "\n", Kit.Text(build.GetChild(0).gameObject, "sign/Label_names").Replace("\r", ""));
			Assert.Equal("Group 2", Kit.Text(build.GetChild(1).gameObject, "sign/Label_group"));
			Assert.False(build.GetChild(3).gameObject.activeSelf);
			Assert.True(build.Find("EditMenu").gameObject.activeSelf);
			Assert.Contains("house[3]", p.Do("show House_Panel(Clone)/obj_build"));

			// Characters of the shown groups wander (the first action is a stop); one talks when tapped.
			Transform charas = town.transform.Find("obj_chara");
			Assert.Equal("4", charas.GetChild(2).GetComponent<House_Chara>().mandrake_id);
			float x = charas.GetChild(0).localPosition.x;
			Assert.True(p.WaitUntil(() => charas.GetChild(0).localPosition.x != x && Kit.State(charas.GetChild(0).gameObject) == "set_action", 60f));
			Kit.Tap(p, charas.GetChild(0).gameObject);
			Assert.Equal("touched_anime", Kit.State(charas.GetChild(0).gameObject));

			// The third house: its mandrakes (owned ones can be opened), focus on the house.
			Assert.Equal("", p.Do("send House_Panel(Clone)/obj_build/house[3] OnClick"));
			GameObject info = Kit.Opened(p, "House_Info");
			Assert.True(build.GetChild(2).Find("focus").gameObject.activeSelf);
			Assert.Equal("Home of Mandrakes 7 and 8.", Kit.Text(info, "Object_titleTxt"));
			Assert.True(info.transform.Find("Object_Mand_Grid/1").GetComponent<CollectionBook_Icon>().touched);
			Assert.False(info.transform.Find("Object_Mand_Grid/2").GetComponent<CollectionBook_Icon>().touched);
			Assert.Equal("", p.Do("send House_Info(Clone) CloseWin"));
			Assert.False(build.GetChild(2).Find("focus").gameObject.activeSelf);

			// The mix town from the menu: a block's mix mandrakes, one of two owned.
			Kit.Tap(p, town.transform.Find("obj_Menu/Menu_Icon_4").gameObject);
			GameObject mix = Kit.Opened(p, "House_Panel_Mix");
			Kit.Tap(p, mix.transform.Find("obj_block/block_1").gameObject);
			GameObject block = Kit.Opened(p, "House_Info_Mix");
			Assert.Equal("Mix House", Kit.Text(block, "Object_titleTxt"));
			Assert.Equal(string.Format(Kit.T(376), 1, 2), Kit.Text(block, "Object_CountTxt"));
			Assert.Equal(new[] { "1", "2" }, block.transform.Find("Object_Mand_Grid").Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
		}
	}
	//============================================================================
	// Edit the town (20 seeds): add, reorder, save, remove, reset
	//============================================================================
	// A mandrake of each of the 20 seed groups.
	static void TwentyGroups(ServerState.Account a)
	{
		foreach (int id in new[] { 1, 4, 7 }.Concat(Enumerable.Range(9, 17))) ServerState.Account.Inc(a.BookNormal, id, 1);
	}

	static GameObject OpenEditor(Player p, GameObject town)
	{
		Kit.Tap(p, town.transform.Find("obj_build/EditMenu").gameObject);
		GameObject edit = Kit.Opened(p, "House_EditPanel");
		p.Wait(0.1f);
		return edit;
	}

	static string[] Houses(GameObject town)
	{
		return town.transform.Find("obj_build").Cast<Transform>().Where(t => t.name == "house" && t.gameObject.activeSelf)
			.Select(t => t.GetComponent<House_House>().group_id).ToArray();
	}

	[Fact]
	public void TownEditor_AddsReordersSavesRemovesAndResets()
	{
		using (Player p = Kit.EnterMain("mayor", a => ServerState.Account.Inc(a.BookNormal, 1, 1), 1f))
		{
			// Fewer than 20 seeds: the editor stays shut.
			Kit.Tap(p, OpenTown(p).transform.Find("obj_build/EditMenu").gameObject);
			Assert.Equal(string.Format(Kit.T(417), 1), Kit.AlertText(p));
		}
		using (Player p = Kit.EnterMain("mayor", TwentyGroups, 1f))
		{
			GameObject town = OpenTown(p);
			Assert.Equal(20, Houses(town).Length);
			GameObject edit = OpenEditor(p, town);
			Assert.Equal(string.Format(Kit.T(428), 20), Kit.Text(edit, "Label_Subtitle_Seed"));
			Assert.True(edit.transform.Find("HouseListText").gameObject.activeSelf);

			// Seeds 1, 2, 3, 5, 6 in; a seed in the list is greyed out.
			foreach (string seed in new[] { "1", "2", "3", "5", "6" })
			{
				Kit.Tap(p, edit, "SeedList/List/" + seed + "/button");
				Kit.Tap(p, edit, "Button_House_In");
			}
			Assert.True(edit.transform.Find("SeedList/List/1/disable").gameObject.activeSelf);
			Assert.Equal(string.Format(Kit.T(429), 5), Kit.Text(edit, "Label_Subtitle_House"));
			Assert.Equal("Seed 2", Kit.Text(edit, "GridSetHouse/1/seed_name"));

			// The second house moves up; saved, the town shows the five in that order.
			Kit.Tap(p, edit, "GridSetHouse/1/button");
			Kit.Tap(p, edit, "Button_House_Up");
			Kit.Tap(p, edit, "Button_Save");
			Assert.Equal(Kit.T(422), Kit.AlertText(p));
			Kit.CloseAlert(p);
			town = Kit.Opened(p, "House_Panel");
			Assert.Equal(new[] { "2", "1", "3", "5", "6" }, Houses(town));
			Assert.Equal("2,1,3,5,6", string.Join(",", Load.LoadStringArray("HOUSELIST")));

			// A new editor's first slot takes one tap; a second tap drops it and its buttons.
			edit = OpenEditor(p, town);
			Kit.Tap(p, edit, "GridSetHouse/0/button");
			Kit.Tap(p, edit, "GridSetHouse/0/button");
			Assert.False(edit.transform.Find("Button_House_Up").gameObject.activeSelf);
			Kit.Tap(p, edit, "GridSetHouse/0/button");
			Kit.Tap(p, edit, "Button_House_Down");
			Assert.Equal("Seed 1", Kit.Text(edit, "GridSetHouse/0/seed_name"));

			// One out leaves four: not saved.
			Kit.Tap(p, edit, "GridSetHouse/4/button");
			Kit.Tap(p, edit, "Button_House_Out");
			Kit.Tap(p, edit, "Button_Save");
			Assert.Equal(Kit.T(427), Kit.AlertText(p));
			Kit.CloseAlert(p);

			// All out: saving asks to reset, and the town goes back to every owned group.
			for (int i = 3; i >= 0; i--)
			{
				Kit.Tap(p, edit, "GridSetHouse/" + i + "/button");
				Kit.Tap(p, edit, "Button_House_Out");
			}
			Kit.Tap(p, edit, "Button_Save");
			Assert.Equal(Kit.T(426), Kit.Text(Kit.Last("panel_confirm"), "Label_Content"));
			Kit.Confirm(p);
			town = Kit.Opened(p, "House_Panel");
			Assert.Null(Load.LoadStringArray("HOUSELIST"));
			Assert.Equal(20, Houses(town).Length);

			// A full list (saved ahead: the player's seed list does not scroll to a ninth row): a seed
			// tapped after a house hides the house's buttons.
			Save.SaveStringArray("HOUSELIST", Enumerable.Range(1, 20).Select(i => i.ToString()).ToArray());
			edit = OpenEditor(p, town);
			Kit.Tap(p, edit, "GridSetHouse/3/button");
			Kit.Tap(p, edit, "SeedList/List/1/button");
			Assert.False(edit.transform.Find("Button_House_Out").gameObject.activeSelf);
		}
	}
	//============================================================================
	// Combining: unlock, the hub, draw a material free, paid, with a ticket
	//============================================================================
	static GameObject OpenCombine(Player p)
	{
		Assert.Equal("", p.Send("main_bottom", "TouchedBtn", "main_bottom/menu2"));
		return Kit.Opened(p, "Combine_Main");
	}

	// Yes on the newest price confirm window.
	static void ConfirmPrice(Player p, string caption)
	{
		GameObject confirm = Kit.Last("panel_confirm_money");
		Assert.Equal("show_win", Kit.State(confirm));
		Assert.Equal(caption, Kit.Text(confirm, "Label_Content"));
		Kit.Press(p, confirm, "ConfirmYes");
	}

	// The draw plays its wait effect; at its end the find window and the hub come up again.
	static void EndGacha(Player p)
	{
		GameObject find = Kit.Last("NewFind_Mandrake");
		Kit.Opened(p, "Fx_GachaWait");
		Assert.True(p.WaitUntil(() => Kit.Last("NewFind_Mandrake") != find, 10f));
		Kit.Opened(p, "NewFind_Mandrake");
		Kit.Opened(p, "Combine_Main");
	}

	static int Mate(int id)
	{
		return Memory.Instance.MaterialData.Get(id);
	}

	[Fact]
	public void Combine_UnlocksAndDrawsMaterialsFreePaidAndByTicket()
	{
		// Three illustrations (their expeditions done), coins, stars and a bronze ticket.
		using (Player p = Kit.EnterMain("mayor", a => {
			foreach (int e in new[] { 1, 4, 5 }) ServerState.Account.Inc(a.Explored, e, 1);
			a.Money = 1500; a.Star = 20; ServerState.Account.Inc(a.Inventory, 141, 1);
		}, 1f))
		{
			GameObject hub = OpenCombine(p);
			Assert.True(hub.transform.Find("Panel_Unlock/Btn_OpenBtn").gameObject.activeSelf);
			Assert.Equal("1000", Kit.Text(hub, "Panel_Unlock/Btn_OpenBtn/Open_Price_Value"));
			Assert.False(hub.transform.Find("Panel_Main").gameObject.activeSelf);

			// Unlock for 1000 coins: cool-time 4 opens.
			Kit.Tap(p, hub, "Panel_Unlock/Btn_OpenBtn");
			ConfirmPrice(p, Kit.T(353));
			Assert.Equal(Kit.T(354), Kit.AlertText(p));
			Kit.CloseAlert(p);
			hub = Kit.Opened(p, "Combine_Main");
			Assert.True(hub.transform.Find("Panel_Main").gameObject.activeSelf);
			Assert.Equal(Kit.T(358), Kit.Text(hub, "Panel_Main/Gacha_1/Label_gacha1_time"));
			Assert.Equal("1", Kit.Text(hub, "Panel_Main/Ticket_B/Ticket_B_Icon/Ticket_B_Count"));
			lock (p.Server.State) Assert.Equal(500, Kit.Me(p).Money);

			// Free draw: a material, and the cool-time runs.
			Kit.Tap(p, hub, "Panel_Main/Gacha_1");
			ConfirmPrice(p, Kit.T(360));
			EndGacha(p);
			int drawn = Mate(1) + Mate(2) + Mate(3);
			Assert.True(drawn >= 1);
			hub = Kit.Last("Combine_Main");
			Assert.Equal("100", Kit.Text(hub, "Panel_Main/Gacha_1/Price_Text"));

			// Paid draw for 100 coins while the cool-time runs.
			Kit.Tap(p, hub, "Panel_Main/Gacha_1");
			ConfirmPrice(p, Kit.T(361));
			EndGacha(p);
			Assert.Equal(400, msystem.LoadUserData()[1]);
			Assert.True(Mate(1) + Mate(2) + Mate(3) > drawn);

			// Ticket draw: the ticket is used up.
			Kit.Tap(p, Kit.Last("Combine_Main"), "Panel_Main/Ticket_B");
			Kit.Confirm(p);
			EndGacha(p);
			Assert.Equal(0, msystem.GetItemHaveCount(141));
			lock (p.Server.State)
			{
				ServerState.Account a = Kit.Me(p);
				Assert.Equal(0, ServerState.Account.Get(a.Inventory, 141));
				Assert.Equal(Enumerable.Range(0, 7).Sum(Mate), a.Materials.Sum());
			}
		}
	}
	//============================================================================
	// Recipes by tab; combine a mix mandrake
	//============================================================================
	static Transform RecipeSlot(GameObject hub, int j)
	{
		return hub.transform.Find("DragPanel/List_Grid/List/0").GetChild(j);
	}

	[Fact]
	public void Combine_ListsRecipesByTabAndCombinesAMixMandrake()
	{
		// Combining open; mandrake 1 and the materials of recipe 1 (3 leaves, 2 flowers, 500 coins).
		using (Player p = Kit.EnterMain("mayor", a => {
			a.SetCoolTime(4, 0, 0); ServerState.Account.Inc(a.BookNormal, 1, 1);
			ServerState.Account.Inc(a.Materials, 1, 3); ServerState.Account.Inc(a.Materials, 2, 2); a.Money = 700;
		}, 1f))
		{
			GameObject hub = OpenCombine(p);
			Assert.Equal(string.Format(Kit.T(376), 0, 2), Kit.Text(hub, "List_Count"));
			Assert.Equal("UI_mate_icon_2", RecipeSlot(hub, 0).Find("state/icon").GetComponent<LocalizingImage>().ImageName);
			Assert.False(RecipeSlot(hub, 1).Find("state").gameObject.activeSelf);
			Assert.False(RecipeSlot(hub, 2).gameObject.activeSelf);

			// The event tab has none; back to the mix tab.
			Assert.Equal("", p.Do("send Combine_Main(Clone)/CategoriMenu/Button_event OnClick"));
			Assert.False(RecipeSlot(hub, 0).gameObject.activeSelf);
			Assert.Equal("", p.Do("send Combine_Main(Clone)/CategoriMenu/Button_mix OnClick"));

			// The slots of a row are named after the row: the second recipe, whose mandrake is missing, only tells what it needs.
			Assert.Contains("0[2]", p.Do("show Combine_Main(Clone)/DragPanel/List_Grid/List/0"));
			Assert.Equal("", p.Do("send Combine_Main(Clone)/DragPanel/List_Grid/List/0/0[2] OnClick"));
			Assert.Equal("Needs Rare Mandrake 2.\nMakes Mix Mandrake 2.", Kit.AlertText(p).Replace("\r", ""));
			Kit.CloseAlert(p);

			Assert.Equal("", p.Do("send Combine_Main(Clone)/DragPanel/List_Grid/List/0/0[1] OnClick"));
			GameObject info = Kit.Opened(p, "Combine_Info");
			Assert.Equal("Mix Title 1 Mix Mandrake 1", Kit.Text(info, "Result_Mand_name"));
			Assert.Equal("3 / 3", Kit.Text(info, "Slot_Mate1/need_cnt"));
			Assert.Equal("Flower", Kit.Text(info, "Slot_Mate2/need_item_name"));
			Assert.False(info.transform.Find("Slot_Mate3").gameObject.activeSelf);
			Assert.Equal("500", Kit.Text(info, "Button_Combine/Price_Value"));

			Assert.Equal("", p.Do("send Combine_Info(Clone)/Button_Combine OnClick"));
			Kit.Opened(p, "NewFind_Mandrake");
			hub = Kit.Opened(p, "Combine_Main");
			Assert.Equal(1, msystem.GetMandCount(2, 1));
			Assert.Equal(0, Memory.Instance.MaterialData.Get(1) + Memory.Instance.MaterialData.Get(2));
			Assert.Equal("200", Kit.Text(GameObject.Find("main_top"), "label_coins"));
			Assert.True(RecipeSlot(hub, 0).GetComponent<combine_list_slot>().have_check);
			lock (p.Server.State) Assert.Equal(1, ServerState.Account.Get(Kit.Me(p).BookMix, 1));
		}
	}
	//============================================================================
	// Material inventory; combine materials; sell materials
	//============================================================================
	[Fact]
	public void Materials_ShowCombineIntoAnotherAndSell()
	{
		using (Player p = Kit.EnterMain("mayor", a => {
			a.SetCoolTime(4, 0, 0); a.Money = 100;
			ServerState.Account.Inc(a.Materials, 1, 6); ServerState.Account.Inc(a.Materials, 2, 3);
		}, 1f))
		{
			Kit.Tap(p, OpenCombine(p), "Panel_Main/Button_Inven");
			GameObject inven = Kit.Opened(p, "Combine_Inven");
			Assert.Equal("Leaf", Kit.Text(inven, "Object_Grid/slot0/title"));
			Assert.Equal("6", Kit.Text(inven, "Object_Grid/slot0/count"));
			Assert.Equal("3", Kit.Text(inven, "Object_Grid/slot1/count"));

			// Five leaves and 50 coins become another material (drawn by the game's odds).
			Kit.Tap(p, inven, "Object_Grid/slot0/Button_Combine");
			GameObject combine = Kit.Opened(p, "Combine_Mate_Combine");
			Assert.Equal("6 / 5", Kit.Text(combine, "Text_Have_Count"));
			Assert.Equal("Flower chance: 10%", Kit.Text(combine, "Text_Info2"));
			Kit.Tap(p, combine, "Button_Combine");
			Kit.Opened(p, "NewFind_Mandrake");
			Assert.Equal("close_win", Kit.State(combine));
			Assert.Equal(1, Mate(1));
			Assert.Equal(4, Mate(2) + Mate(3));
			Assert.Equal("1", Kit.Text(inven, "Object_Grid/slot0/count"));
			Assert.Equal(50, msystem.LoadUserData()[1]);

			// Two flowers sold for 10 coins each (the count stops at what is held).
			int flowers = Mate(2);
			Kit.Tap(p, inven, "Object_Grid/slot1/Button_Sell");
			GameObject sell = Kit.Opened(p, "Combine_Mate_Sell");
			for (int i = 0; i < flowers + 1; i++) Kit.Tap(p, sell, "Button_Add");
			Kit.Tap(p, sell, "Button_Remove");
			Assert.Equal((flowers - 1) + " / " + flowers, Kit.Text(sell, "Text_Have_Count"));
			Assert.Equal(((flowers - 1) * 10).ToString(), Kit.Text(sell, "Button_Sell/Text_Price"));
			Kit.Tap(p, sell, "Button_Sell");
			Assert.Equal(string.Format(Kit.T(373), flowers - 1), Kit.AlertText(p));
			Assert.Equal(1, Mate(2));
			Assert.Equal("1", Kit.Text(inven, "Object_Grid/slot1/count"));
			Assert.Equal((50 + (flowers - 1) * 10).ToString(), Kit.Text(GameObject.Find("main_top"), "label_coins"));
			lock (p.Server.State)
			{
				ServerState.Account a = Kit.Me(p);
				Assert.Equal(1, ServerState.Account.Get(a.Materials, 2));
				Assert.Equal(50 + (flowers - 1) * 10, a.Money);
			}

			// Closing the inventory goes back to the hub.
			Kit.Press(p, inven, "CloseWin");
			Kit.Opened(p, "Combine_Main");
		}
	}
	// A material at the holding limit stops every draw.
	[Fact]
	public void Combine_DrawRefusedAtTheHoldingLimit()
	{
		using (Player p = Kit.EnterMain("mayor", a => { a.SetCoolTime(4, 0, 0); ServerState.Account.Inc(a.Materials, 3, 99); }, 1f))
		{
			GameObject hub = OpenCombine(p);
			Kit.Tap(p, hub, "Panel_Main/Gacha_2");
			Assert.Equal(Kit.T(395), Kit.AlertText(p));
			Assert.Null(Kit.Last("panel_confirm_money"));
		}
	}
}
