/*
 * Drives the friend screen, friend search, requests, removal, gifts, profile editing, badges,
 * referral and mailbox through the Player, then checks both the labels on screen and the test
 * server's accounts. Each test starts in 4_main with a guest past the tutorial, makes more
 * accounts with Kit.Other and plays their side by posting their server calls with Kit.As, so a
 * friend's actions are already on the server when the screen opens. Tests that change the server
 * after a window is open call Reopen before reading that window again. Reads and writes of server
 * accounts take the lock on p.Server.State, the same lock Kit's server helpers take.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The friend screen, profile, referral and mail, with other accounts made on the same server.
public class FriendTests
{
	// The referral prompt has its own test.
	static Player InMain(System.Action<ServerState.Account> setup = null)
	{
		// RecommendDone is set before the caller's setup runs, so a setup can still clear it; both
		// run under the server lock inside EnterMain, and a further second passes once 4_main is
		// up.
		return Kit.EnterMain("gardener", a => { a.RecommendDone = true; if (setup != null) setup(a); }, 1f);
	}

	// Bottom menu "menu5" → the friend screen shown.
	static GameObject OpenFriends(Player p)
	{
		// The button's own path goes as the argument. Then there are up to 20 seconds for the
		// newest Friend_List's FSM to reach show_win, and the message carries the screen dump's
		// place.
		Assert.Equal("", p.Send("main_bottom", "TouchedBtn", "main_bottom/menu5"));
		Assert.True(p.WaitUntil(() => Kit.State(Kit.Last("Friend_List")) == "show_win", 20f), "no friend screen");
		return Kit.Last("Friend_List");
	}

	// Home, then the friend screen again: a new list from the server.
	static GameObject Reopen(Player p)
	{
		Assert.Equal("", p.Send("main_bottom", "TouchedBtn", "main_bottom/menu1"));
		return OpenFriends(p);
	}

	/// <summary>
	/// Only active children of Grid are searched, so hidden slots are never matched. First throws
	/// when no shown slot carries that nickname, which fails the test.
	/// </summary>
	static GameObject Slot(GameObject list, string nick)
	{
		return list.transform.Find("Grid").Cast<Transform>().First(t => t.gameObject.activeSelf && Kit.Text(t.gameObject, "user_name") == nick).gameObject;
	}

	static void Menu(Player p, GameObject list, string button)
	{
		// The message always goes by path to Friend_List(Clone). The tests use the buttons this
		// way: Button_0 opens the search, Button_1 the requests, Button_2 the remove mode,
		// Button_3 sends gifts to all, Button_4 takes all gifts and Button_6 opens the invite
		// screen.
		Assert.Equal("", p.Send("Friend_List(Clone)", "TouchMenuBtn", "Friend_List(Clone)/MenuGrid/" + button));
	}

	//============================================================================
	// Jobs
	//============================================================================
	[Fact]
	public void FriendScreen_ShowsCardsRequestCountAndCollectsHelpRewardOnce()
	{
		using (Player p = InMain())
		{
			ServerState.Account buddy = Kit.Other(p, "buddy");
			Kit.Befriend(p, buddy);
			// A third account asks to be friends, which gives the request badge its count of 1.
			Kit.As(p, Kit.Other(p, "asker"), "ajax_RequestFriend.aspx", "uuid_receiver=" + Kit.Me(p).UserKey);
			// buddy picks the player for an expedition and finishes it (the friend's own play, as its requests).
			Kit.As(p, buddy, "ajax_StartExplore.aspx", "explore_id=1&user_key_friend_1=" + Kit.Me(p).UserKey);
			Kit.As(p, buddy, "ajax_CompleteExplore.aspx", "explore_id=1");
			// Money is read before the screen opens, so the help reward shows up as exactly +50.
			int money = Kit.Me(p).Money;

			GameObject list = OpenFriends(p);
			// Slot 0 holds the player's own card and slot 1 the one friend; slot 2 stays hidden,
			// which matches the count of 1 / 50.
			Assert.Equal("gardener", Kit.Text(list, "Grid/0_user/user_name"));
			Assert.Equal("buddy", Kit.Text(list, "Grid/1_user/user_name"));
			Assert.Equal(Kit.T(116), Kit.Text(list, "Grid/1_user/user_time"));
			Assert.False(Kit.Shown(list, "Grid/2_user"));
			Assert.Equal("1 / 50", Kit.Text(list, "Friend_Count"));
			Assert.Equal("5 / 10", Kit.Text(list, "Water_Count"));
			Assert.Equal("1", Kit.Text(list, "Request_Badge/Request_Count"));
			// Opening the screen collects buddy's expedition help: the alert's T238 is filled with
			// 1 and 50, and the account gains 50 coins.
			Assert.Equal(string.Format(Kit.T(238), 1, 50), Kit.Answer(p));
			Assert.Equal(money + 50, Kit.Me(p).Money);

			// Going home and opening the screen again, then waiting a second, still leaves one
			// call of the reward page, so the reward is not paid a second time.
			Reopen(p);
			p.Wait(1f);
			Assert.Equal(1, Kit.Calls(p, "ajax_RecvHelpExploreReward.aspx"));
		}
	}

	[Fact]
	public void FindFriends_RecommendsThenSearchesWithPaging()
	{
		using (Player p = InMain())
		{
			// Seven accounts pal1 to pal7 exist besides the player, and they fill the
			// recommendations.
			for (int i = 1; i <= 7; i++) Kit.Other(p, "pal" + i);
			GameObject list = OpenFriends(p);
			Menu(p, list, "Button_0");
			Assert.True(p.WaitUntil(() => Kit.State(Kit.Last("Friend_Find")) == "show_win", 20f));
			GameObject find = Kit.Last("Friend_Find");
			Assert.Equal(Kit.T(128), Kit.Text(find, "InfoLabel"));
			// The recommended list reaches at least its fifth slot, user_4.
			Assert.True(Kit.Shown(find, "ListGrid/user_4"));

			// A search with an empty field is answered with T17; an unknown name is answered with
			// T130.
			Assert.Equal("", p.Do("send Friend_Find(Clone) FindFriend"));
			Assert.Equal(Kit.T(17), Kit.Answer(p));
			Assert.Equal("", p.Do("type Friend_Find(Clone)/inputnickPanel nobody"));
			Assert.Equal("", p.Do("send Friend_Find(Clone) FindFriend"));
			Assert.Equal(Kit.T(130), Kit.Answer(p));

			Assert.Equal("", p.Do("type Friend_Find(Clone)/inputnickPanel pal"));
			Assert.Equal("", p.Do("send Friend_Find(Clone) FindFriend"));
			// "pal" matches all seven accounts, so T129 carries 7. Page 1 of 2 starts with pal1,
			// and page 2 starts with pal6 and holds only pal6 and pal7: user_2 is hidden and there
			// is no next button on the last page.
			Assert.True(p.WaitUntil(() => Kit.Text(find, "InfoLabel") == string.Format(Kit.T(129), 7), 20f));
			Assert.Equal("1 / 2", Kit.Text(find, "PagePanel/friend_page"));
			Assert.Equal("pal1", Kit.Text(find, "ListGrid/user_0/user_name"));
			Assert.Equal("", p.Do("send Friend_Find(Clone) PageNext"));
			Assert.True(p.WaitUntil(() => Kit.Text(find, "PagePanel/friend_page") == "2 / 2", 20f));
			Assert.Equal("pal6", Kit.Text(find, "ListGrid/user_0/user_name"));
			Assert.False(Kit.Shown(find, "ListGrid/user_2"));
			Assert.False(Kit.Shown(find, "PagePanel/friend_page_next"));
			// A new search starts again on page 1.
			Assert.Equal("", p.Do("send Friend_Find(Clone) FindFriend"));
			Assert.True(p.WaitUntil(() => Kit.Text(find, "PagePanel/friend_page") == "1 / 2", 20f));
			Assert.Equal("pal1", Kit.Text(find, "ListGrid/user_0/user_name"));
		}
	}

	[Fact]
	public void FriendRequest_FromARecommendedSlot()
	{
		using (Player p = InMain())
		{
			ServerState.Account buddy = Kit.Other(p, "buddy");
			GameObject list = OpenFriends(p);
			Menu(p, list, "Button_0");
			Assert.True(p.WaitUntil(() => Kit.State(Kit.Last("Friend_Find")) == "show_win", 20f));
			GameObject find = Kit.Last("Friend_Find");
			// buddy is the only other account, so it fills the first recommended slot.
			Assert.Equal("buddy", Kit.Text(find, "ListGrid/user_0/user_name"));

			Kit.Press(p, find.transform.Find("ListGrid/user_0").gameObject, "FriendKudasai");
			Assert.Equal(Kit.T(131), Kit.Answer(p));
			// The request is stored on the receiver: the player's key lands in
			// buddy.FriendRequests.
			lock (p.Server.State) Assert.Contains(Kit.Me(p).UserKey, buddy.FriendRequests);
			// The recommendations reload without the one asked.
			Assert.True(p.WaitUntil(() => !Kit.Shown(find, "ListGrid/user_0"), 20f));

			// Found by name and asked again.
			Assert.Equal("", p.Do("type Friend_Find(Clone)/inputnickPanel buddy"));
			Assert.Equal("", p.Do("send Friend_Find(Clone) FindFriend"));
			Assert.True(p.WaitUntil(() => Kit.Shown(find, "ListGrid/user_0"), 20f));
			Kit.Press(p, find.transform.Find("ListGrid/user_0").gameObject, "FriendKudasai");
			// The second request to the same account is refused with T159 and not answered with
			// T131 again.
			Assert.Equal(Kit.T(159), Kit.Answer(p));
		}
	}

	[Fact]
	public void FriendRequests_AcceptOneDeclineTheOther()
	{
		using (Player p = InMain())
		{
			GameObject list = OpenFriends(p);
			Menu(p, list, "Button_1");
			// With no requests waiting, Button_1 gives only the T133 alert and no window.
			Assert.Equal(Kit.T(133), Kit.Answer(p));

			ServerState.Account ann = Kit.Other(p, "ann"), bob = Kit.Other(p, "bob");
			Kit.As(p, ann, "ajax_RequestFriend.aspx", "uuid_receiver=" + Kit.Me(p).UserKey);
			Kit.As(p, bob, "ajax_RequestFriend.aspx", "uuid_receiver=" + Kit.Me(p).UserKey);
			// The requests came after the screen was opened, so the screen must be opened again
			// before its badge shows 2.
			list = Reopen(p);
			Assert.True(p.WaitUntil(() => Kit.Text(list, "Request_Badge/Request_Count") == "2", 20f));
			Menu(p, list, "Button_1");
			Assert.True(p.WaitUntil(() => Kit.State(Kit.Last("Friend_Request")) == "show_win", 20f));
			GameObject req = Kit.Last("Friend_Request");
			Assert.Equal(string.Format(Kit.T(134), 2), Kit.Text(req, "Label_Request_Count"));
			Assert.Equal("ann", Kit.Text(req, "ListGrid/user_0/user_name"));

			// Accepting ann moves bob up to user_0, and the friend list behind shows ann in slot
			// 1.
			Kit.Press(p, req.transform.Find("ListGrid/user_0").gameObject, "RequestAccept");
			Assert.Equal(Kit.T(136), Kit.Answer(p));
			Assert.True(p.WaitUntil(() => Kit.Text(req, "ListGrid/user_0/user_name") == "bob", 20f));
			Assert.True(p.WaitUntil(() => Kit.Text(list, "Grid/1_user/user_name") == "ann", 20f));

			// Removing the last request closes the window. On the server no request is left, and
			// ann is the only friend.
			Kit.Press(p, req.transform.Find("ListGrid/user_0").gameObject, "RequestRemove");
			Assert.True(p.WaitUntil(() => Kit.State(req) == "close_win", 20f));
			lock (p.Server.State)
			{
				Assert.Empty(Kit.Me(p).FriendRequests);
				Assert.Equal(new[] { ann.UserKey }, Kit.Me(p).Friends.ToArray());
			}
		}
	}

	[Fact]
	public void DeleteFriend_InRemoveModeAfterTheConfirm()
	{
		using (Player p = InMain())
		{
			Kit.Befriend(p, Kit.Other(p, "buddy"));
			GameObject list = OpenFriends(p);
			// The delete button is hidden until the remove mode of Button_2, and in that mode the
			// send-gift button hides.
			Assert.False(Kit.Shown(list, "Grid/1_user/user_del"));
			Menu(p, list, "Button_2");
			Assert.True(p.WaitUntil(() => Kit.Shown(list, "Grid/1_user/user_del"), 20f));
			Assert.False(Kit.Shown(list, "Grid/1_user/present_send"));

			Kit.Press(p, list.transform.Find("Grid/1_user").gameObject, "DeleteFriend");
			// The delete waits for a Yes on the confirm window, and only then does T124 follow.
			Kit.Confirm(p);
			Assert.Equal(Kit.T(124), Kit.Answer(p));
			Assert.True(p.WaitUntil(() => !Kit.Shown(list, "Grid/1_user"), 20f));
			// The removed friend's slot hides and the count drops to 0 / 50, the same as the
			// server's empty friend list.
			Assert.Equal("0 / 50", Kit.Text(list, "Friend_Count"));
			lock (p.Server.State) Assert.Empty(Kit.Me(p).Friends);
		}
	}

	[Fact]
	public void Gifts_SendToOneAndAll_TakeWithinTheWaterLimit()
	{
		// The player starts with 8 cans, which shows as 8 against the limit of 10.
		using (Player p = InMain(a => Cans(a, 8)))
		{
			ServerState.Account ann = Kit.Other(p, "ann", true), bob = Kit.Other(p, "bob", true), carl = Kit.Other(p, "carl", true);
			Kit.As(p, ann, "ajax_SendAPresent.aspx", "UUID_Friend=" + Kit.Me(p).UserKey);
			GameObject list = OpenFriends(p);
			// ann sent a gift before the screen opened, so her slot shows the take button.
			Assert.True(Kit.Shown(Slot(list, "ann"), "present_take"));

			Kit.Press(p, Slot(list, "ann"), "PresentSend");
			Assert.Equal(Kit.T(140), Kit.Answer(p));
			// A sent gift waits on the receiver: the player's key goes into ann.PresentsWaiting.
			lock (p.Server.State) Assert.Contains(Kit.Me(p).UserKey, ann.PresentsWaiting);
			Menu(p, list, "Button_3");
			// Send-to-all is answered with T142 and the count 2. Here there are three friends, and
			// ann has already had one.
			Assert.Equal(string.Format(Kit.T(142), 2), Kit.Answer(p));

			// One gift (a can) fits under the limit of 10 while the cans and the gifts waiting stay within it.
			Kit.Press(p, Slot(list, "ann"), "PresentTake");
			Assert.Equal(Kit.T(139), Kit.Answer(p));
			// Taking ann's gift gives 8 + 1 = 9 / 10.
			Assert.True(p.WaitUntil(() => Kit.Text(list, "Water_Count") == "9 / 10", 20f));
			Kit.As(p, bob, "ajax_SendAPresent.aspx", "UUID_Friend=" + Kit.Me(p).UserKey);
			list = Reopen(p);
			Menu(p, list, "Button_4");
			// bob's gift is the only one waiting, so take-all reports 1 and the held count reaches
			// the limit of 10.
			Assert.Equal(string.Format(Kit.T(143), 1), Kit.Answer(p));
			Assert.Equal(10, msystem.GetItemHaveCount(Memory.Instance.WateringPotSlotID));

			// Ten held: neither carl's gift nor all the gifts fit.
			Kit.As(p, carl, "ajax_SendAPresent.aspx", "UUID_Friend=" + Kit.Me(p).UserKey);
			list = Reopen(p);
			Menu(p, list, "Button_4");
			// At 10 cans both take-all and a single take are refused with T145, and carl's gift
			// stays waiting on the server.
			Assert.Equal(Kit.T(145), Kit.Answer(p));
			Kit.Press(p, Slot(list, "carl"), "PresentTake");
			Assert.Equal(Kit.T(145), Kit.Answer(p));
			lock (p.Server.State) Assert.Equal(new[] { carl.UserKey }, Kit.Me(p).PresentsWaiting.ToArray());
		}
	}

	/// <summary>
	/// Pads the inventory with zeros until index 140 exists (the loop stops at 141 entries) and
	/// sets that slot. The Water_Count label follows this slot, so 8 here shows 9 / 10 after one
	/// gift.
	/// </summary>
	static void Cans(ServerState.Account a, int cans)
	{
		while (a.Inventory.Count <= 140) a.Inventory.Add(0);
		a.Inventory[140] = cans;
	}

	[Fact]
	public void EditProfile_NickForStarsCommentAvatarIllust()
	{
		using (Player p = InMain())
		{
			GameObject list = OpenFriends(p);
			Kit.Press(p, list.transform.Find("Grid/0_user").gameObject, "EditMyInfo");
			Assert.True(p.WaitUntil(() => Kit.State(Kit.Last("Friend_Edit")) == "show_win", 20f));
			GameObject edit = Kit.Last("Friend_Edit");
			Assert.Equal("gardener", Kit.Text(edit, "default_nickname"));
			// A nickname change costs 10 stars, the price shown on the edit window.
			Assert.Equal("10", Kit.Text(edit, "price_value"));

			// The field starts with the nickname; emptied, the change is refused.
			Assert.Equal("", p.Do("type Friend_Edit(Clone)/input_nickname"));
			Assert.Equal("", p.Do("send Friend_Edit(Clone) ConfirmNickName"));
			Assert.Equal(Kit.T(17), Kit.Answer(p));
			Assert.Equal("", p.Do("type Friend_Edit(Clone)/input_nickname rosie"));
			Assert.Equal("", p.Do("send Friend_Edit(Clone) ConfirmNickName"));
			// The change goes through only after the confirm. Afterwards the server and the
			// client's user data at index 2 both show 10 stars left.
			Kit.Confirm(p);
			Assert.Equal(Kit.T(171), Kit.Answer(p));
			Assert.Equal("rosie", Kit.Me(p).Nick);
			Assert.Equal(10, Kit.Me(p).Star);
			Assert.Equal(10, msystem.LoadUserData()[2]);

			Assert.Equal("", p.Do("type Friend_Edit(Clone)/input_comment hello there"));
			Assert.Equal("", p.Do("send Friend_Edit(Clone) ConfirmComment"));
			Assert.Equal(Kit.T(171), Kit.Answer(p));
			// Avatar and illustration are picked by id. Each change gets its own T171 alert, and
			// the avatar is kept in Memory on the client.
			Assert.Equal("", p.Do("send Friend_Edit(Clone) SelectedAvataID 2"));
			Assert.Equal(Kit.T(171), Kit.Answer(p));
			Assert.Equal("", p.Do("send Friend_Edit(Clone) SelectedIllustID 3"));
			Assert.Equal(Kit.T(171), Kit.Answer(p));
			Assert.Equal("hello there", Kit.Me(p).Comment);
			Assert.Equal("2", Memory.Instance.user_avataid);
			Assert.Equal("3", Kit.Me(p).AvataIllust);
			// Reset: the garden background's picture (the default garden, 0).
			Assert.Equal("", p.Do("send Friend_Edit(Clone) ResetIllust"));
			Assert.Equal(Kit.T(171), Kit.Answer(p));
			Assert.Equal("0", Kit.Me(p).AvataIllust);

			// 10 stars left, 10 more: then none, and the next change leads to the star shop.
			Assert.Equal("", p.Do("send Friend_Edit(Clone) ConfirmNickName"));
			Kit.Confirm(p);
			Assert.Equal(Kit.T(171), Kit.Answer(p));
			// At 0 stars no change is made. A confirm window with T32 opens in its place.
			Assert.Equal("", p.Do("send Friend_Edit(Clone) ConfirmNickName"));
			Assert.Equal(Kit.T(32), Kit.Text(Kit.Last("panel_confirm"), "Label_Content"));
		}
	}

	[Fact]
	public void BadgeAndEmoticonSlots_AndAFriendsAvatarInfo()
	{
		// The account owns badge 1, so the badge window lists it at Grid/1.
		using (Player p = InMain(a => a.Badges.Add(1)))
		{
			Kit.Befriend(p, Kit.Other(p, "buddy"));
			GameObject list = OpenFriends(p);

			// The same OpenBadgeItem message opens the badge window or, below, the emoticon
			// window, depending on which slot's path is sent.
			Assert.Equal("", p.Send("Friend_List(Clone)", "OpenBadgeItem", "Friend_List(Clone)/Grid/0_user/user_badge"));
			Assert.True(p.WaitUntil(() => Kit.State(Kit.Last("Friend_ChangeBadge")) == "show_win", 20f));
			GameObject badge = Kit.Last("Friend_ChangeBadge");
			Assert.Equal("Coin Badge", Kit.Text(badge, "Grid/1/name"));
			Assert.False(Kit.Shown(badge, "btn_reset"));
			Assert.Equal("", p.Do("send Friend_ChangeBadge(Clone)/Grid/1/btn OnClick"));
			Assert.Equal(Kit.T(531), Kit.Answer(p));
			// Last returning null means the badge window was destroyed and not just closed. The
			// badge is kept on the server's slot 1 and in Memory.
			Assert.Null(Kit.Last("Friend_ChangeBadge"));
			Assert.Equal("1", Kit.Me(p).BadgeSlot1);
			Assert.Equal("1", Memory.Instance.user_Equip_slot_1_badge);

			Assert.Equal("", p.Send("Friend_List(Clone)", "OpenBadgeItem", "Friend_List(Clone)/Grid/0_user/user_emoticon"));
			Assert.True(p.WaitUntil(() => Kit.State(Kit.Last("Friend_ChangeEmoticon")) == "show_win", 20f));
			// A "none=" entry is an emoticon not owned. Pressing it asks by confirm whether to buy
			// it, and T525 is filled with its name.
			Assert.Equal("", p.Do("send Friend_ChangeEmoticon(Clone)/Grid/none=1001/btn OnClick"));
			GameObject confirm = Kit.Last("panel_confirm");
			Assert.Equal(string.Format(Kit.T(525), "Smile"), confirm.transform.Find("Label_Content").GetComponent<UILabel>().text);
			// Yes opens the Moonbangoo's emoticons: none equipped, none marked in use.
			Kit.Confirm(p);
			Kit.Opened(p, "Shop_Moonbangoo");
			string emoticons = p.Do("show Shop_Moonbangoo(Clone)/Panel_EmoticonItem");
			Assert.Contains("haveCheck", emoticons);
			Assert.DoesNotContain("UseIcon", emoticons);

			// A friend's card opens that friend's avatar info, and its MandName label is not
			// empty.
			Kit.Press(p, list.transform.Find("Grid/1_user").gameObject, "ShowFriendAvataInfo");
			Assert.True(p.WaitUntil(() => Kit.State(Kit.Last("Friend_AvataInfo")) == "show_win", 20f));
			Assert.NotEqual("", Kit.Text(Kit.Last("Friend_AvataInfo"), "MandName"));
		}
	}

	[Fact]
	public void Referral_DeclineThenEmptyWrongSelfReferrer_AndTheInviteCount()
	{
		// EnterMain runs without setup here, so RecommendDone stays unset and the prompt comes up
		// over the friend screen.
		using (Player p = Kit.EnterMain("gardener"))
		{
			p.Wait(1f);
			ServerState.Account buddy = Kit.Other(p, "buddy");
			GameObject list = OpenFriends(p);
			Assert.True(p.WaitUntil(() => Kit.Last("Panel_RecommendFriendInput") != null, 20f));
			// Ignore closes the prompt and marks the account on the server, so the prompt does not
			// return by itself.
			Kit.Press(p, Kit.Last("Panel_RecommendFriendInput"), "OnClick_Ignore");
			Assert.True(p.WaitUntil(() => Kit.Last("Panel_RecommendFriendInput") == null, 5f));
			Assert.True(Kit.Me(p).RecommendDone);

			// Asked again (as for an account that never answered).
			lock (p.Server.State) Kit.Me(p).RecommendDone = false;
			list = Reopen(p);
			Assert.True(p.WaitUntil(() => Kit.Last("Panel_RecommendFriendInput") != null, 20f));
			GameObject input = Kit.Last("Panel_RecommendFriendInput");

			Kit.Press(p, input, "OnClick_Confirm");
			// Confirming with an empty field gives T595, an unknown name gives T605 and the
			// player's own name gives T606.
			Assert.Equal(Kit.T(595), Kit.Answer(p));
			foreach (string nick in new[] { "nobody", "gardener" })
			{
				Kit.Type(p, input, "Panel/InputText", nick);
				Kit.Press(p, input, "OnClick_Confirm");
				Assert.Equal(Kit.T(nick == "nobody" ? 605 : 606), Kit.Answer(p));
			}
			Kit.Type(p, input, "Panel/InputText", "buddy");
			Kit.Press(p, input, "OnClick_Confirm");
			Assert.Equal(Kit.T(607), Kit.Answer(p));
			// Unity objects compare equal to null once destroyed, so the local reference shows the
			// prompt is gone after T607.
			Assert.True(p.WaitUntil(() => input == null, 5f));
			lock (p.Server.State)
			{
				// Naming buddy counts one referral for buddy and makes buddy the player's friend.
				Assert.Equal(1, buddy.Recommended);
				Assert.Contains(buddy.UserKey, Kit.Me(p).Friends);
			}

			// A newcomer names this player: the invite screen counts it.
			Kit.As(p, Kit.Other(p, "newbie"), "ajax_RecommandV2_Recommand.aspx", "is_agree=1&target_nick=gardener");
			Menu(p, list, "Button_6");
			// The newcomer's referral naming this player shows as 1 on the invite screen's
			// remaining count.
			Assert.True(p.WaitUntil(() => Kit.Last("Share_Url") != null && Kit.Text(Kit.Last("Share_Url"), "Label_RemainCount") == "1", 20f));
		}
	}

	// Two coupons (README) bring mail with cans and coins; the notices are the operator's (not reached by play).
	[Fact]
	public void Mailbox_CountsPagesClaimAndUnreadBadge()
	{
		using (Player p = InMain(a => {
			// Ten notice mails with keys 100 to 109 go straight onto the account.
			for (int i = 0; i < 10; i++) a.Mails.Add(new ServerState.MailItem { Key = 100 + i, Title = "Notice " + i });
		}))
		{
			GameObject menu = MenuTests.OpenMenu(p);
			Assert.Equal(Kit.T(298), MenuTests.Coupon(p, menu, "CANS3"));
			Assert.Equal(Kit.T(298), MenuTests.Coupon(p, menu, "WELCOME"));
			Assert.Equal("", p.Send("main_bottom", "TouchedBtn", "main_bottom/menu1"));
			GameObject top = GameObject.Find("main_top");
			// The two coupons add two mails. The home screen's mail counter shows 2, so the ten
			// notices are not counted there.
			Assert.True(p.WaitUntil(() => Kit.Text(top, "mail_btn/label_mail_count") == "2", 20f));

			Kit.Press(p, top, "TouchedMail");
			Assert.True(p.WaitUntil(() => Kit.State(Kit.Last("Mail_Main")) == "show_win", 20f));
			GameObject mail = Kit.Last("Mail_Main");
			// T101 is filled with 12 mails in all and 2 not yet claimed.
			Assert.Equal(string.Format(Kit.T(101), 12, 2), Kit.Text(mail, "label_new_mail"));
			Assert.Equal("1 / 5", Kit.Text(mail, "listPage/friend_page"));
			// The WELCOME mail (500) comes first and the CANS3 mail (3) second, with the notices
			// after them.
			Assert.Equal("WELCOME", Kit.Text(mail, "Scroll/List/mail_0/true/text"));
			Assert.Equal("500", Kit.Text(mail, "Scroll/List/mail_0/true/count"));
			Assert.Equal("3", Kit.Text(mail, "Scroll/List/mail_1/true/count"));
			Assert.True(Kit.Shown(mail, "Scroll/List/mail_2/notice"));

			int money = msystem.LoadUserData()[1];
			// Claiming WELCOME lowers the unclaimed count to 1, adds 500 to the client's money and
			// hides that mail's button.
			Assert.Equal("", p.Do("send Mail_Main(Clone)/Scroll/List/mail_0/true/Button OnClick"));
			Assert.True(p.WaitUntil(() => Kit.Text(mail, "label_new_mail") == string.Format(Kit.T(101), 12, 1), 20f));
			Assert.Equal(money + 500, msystem.LoadUserData()[1]);
			Assert.False(Kit.Shown(mail, "Scroll/List/mail_0/true/Button"));

			Kit.Press(p, mail, "PageNext");
			Assert.True(p.WaitUntil(() => Kit.Text(mail, "Scroll/List/mail_0/notice/title") == "Notice 1", 20f));
			Assert.Equal("2 / 5", Kit.Text(mail, "listPage/friend_page"));
			Assert.False(Kit.Shown(mail, "Scroll/List/mail_2/notice"));
			// On page 2, mail_2 shows no notice, and pressing its get button is answered with T98.
			Kit.Press(p, mail.transform.Find("Scroll/List/mail_2").gameObject, "GetMailBtn");
			Assert.Equal(Kit.T(98), Kit.Answer(p));
		}
	}
}
