// Stand-in for the maker's servers' data: every account and the server-wide switches, kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

// Tests may read and change any field (lock the object while the server may be answering).
public class ServerState
{
	//====================================================================================
	// Patch server
	//====================================================================================
	// version.cfg //server/@value: "0" emergency and "1" maintenance (the game shows server_2.png),
	// "2" (server_3.png); anything else is open.
	public string ServerValue = "3";
	// App versions listed as //client_{v} value="{v}"; the game's VersionInfo.BinaryVersion must be one.
	public List<string> ListedAppVersions = new List<string> { "1.0.0" };
	// //content/@value; the game compares it with setting Version_contents.
	public string ContentVersion = "1";
	// //path/@value: the bundle folder under res/global/{platform}/.
	public string BundleFolder = "bundles";
	public string UpdateListName = "update_list.xml";
	// Bundles (file name, e.g. "icon_mix.unity3d") that answer 404.
	public HashSet<string> FailingBundles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
	// A bundle's listed version is ContentVersion unless set here.
	public Dictionary<string, string> BundleVersions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
	public List<Notice> Notices = new List<Notice> { new Notice { FileName = "notice_1.png", Link = "" } };
	// share_media_list.cfg: the element names under <items>.
	public List<string> ShareMedia = new List<string> { "twitter" };

	public class Notice
	{
		public string FileName;
		public string Link;
	}

	//====================================================================================
	// Game server rules that no game table gives
	//====================================================================================
	public int NewAccountMoney = 1000;
	public int NewAccountStar = 20;
	public int NewAccountHeart = 0;
	public int NewAccountWateringCans = 5;
	public int MaxFriends = 50;
	public int MailPageSize = 10;
	public int FoundUsersPageSize = 5;
	// Watering cans a friend's present gives.
	public int PresentWateringCans = 1;
	// Coins per explore-help reward waiting for a friend.
	public int ExploreHelpRewardMoney = 50;
	public int UnityAdsDailyPlays = 5;
	public int ShareLinkDailyLimit = 5;
	public int ShareLinkRewardMoney = 100;
	// Coupon serial → reward, sent as mail (reward item type 1 currency with id = udata index 1 money 2 star 8 heart,
	// 2 inventory item, 3/4/5 mandrake normal/rare/mix, 6 material); filled from coupons.tsv at start.
	public Dictionary<string, CouponReward> Coupons = new Dictionary<string, CouponReward>(StringComparer.OrdinalIgnoreCase);
	// Running events (ajax_GetEventEnableList): type 1 seed, 2 exploration.
	public List<ServerEvent> Events = new List<ServerEvent>();

	// ajax_GetShopInfo_v3; ids 1..n in list order (the game picks shopInfos[id - 1]).
	// GoodsType (get_type): 2 stars, 1 coins, 140 watering cans; PriceType 0 = store purchase (needs a receipt), else the udata index paid with.
	// PriceAndroid / PriceIos: the price shown (the store's price, or PriceValue of the currency charged).
	public string ShopVersion = "1";
	public List<ShopItem> ShopItems = new List<ShopItem> {
		new ShopItem { Id = 1, Icon = "shop_star_1", GoodsType = 2, GoodsValue = 10, Description = "10 stars", PriceType = 0, PriceAndroid = 0.99, PriceIos = 0.99, IapId = "star_10", ProductId = "star_10" },
		new ShopItem { Id = 2, Icon = "shop_star_2", GoodsType = 2, GoodsValue = 55, Description = "55 stars/n10% more", PriceType = 0, PriceAndroid = 4.99, PriceIos = 4.99, IapId = "star_55", ProductId = "star_55", ShowNew = 3 },
		new ShopItem { Id = 3, Icon = "shop_coin_1", GoodsType = 1, GoodsValue = 1000, Description = "1000 coins", PriceType = 2, PriceValue = 5, PriceAndroid = 5, PriceIos = 5, IapId = "coin_1000" },
		new ShopItem { Id = 4, Icon = "shop_coin_2", GoodsType = 1, GoodsValue = 5000, Description = "5000 coins", PriceType = 2, PriceValue = 20, PriceAndroid = 20, PriceIos = 20, IapId = "coin_5000" },
		new ShopItem { Id = 5, Icon = "shop_water_1", GoodsType = 140, GoodsValue = 5, Description = "5 watering cans", PriceType = 2, PriceValue = 3, PriceAndroid = 3, PriceIos = 3, IapId = "water_5" },
		new ShopItem { Id = 6, Icon = "shop_water_2", GoodsType = 140, GoodsValue = 10, Description = "10 watering cans", PriceType = 1, PriceValue = 500, PriceAndroid = 500, PriceIos = 500, IapId = "water_10" },
	};
	// Store receipts already turned into goods.
	public HashSet<string> UsedReceipts = new HashSet<string>();

	public class ShopItem
	{
		public int Id;
		public string Icon = "";
		public int GoodsType;
		public int GoodsValue;
		public string Description = "";
		public int PriceType;
		public int PriceValue;
		public double PriceAndroid;
		public double PriceIos;
		public int Dc;
		public int ShowNew;
		public string IapId = "";
		public string ProductId = "";
	}

	public class CouponReward
	{
		public int ItemType;
		public int ItemId;
		public int Count;
		public DateTime Expires = DateTime.MaxValue;
		public bool OncePerServer;
		public HashSet<long> UsedBy = new HashSet<long>();
	}

	public class ServerEvent
	{
		public int EventType;
		public int ExecuteId;
		public int EventKey;
	}

	//====================================================================================
	// Accounts
	//====================================================================================
	public Dictionary<long, Account> Accounts = new Dictionary<long, Account>();
	public long NextUserKey = 100001;
	public long NextServiceSerial = 500001;
	public int NextMailKey = 1;
	// Every ajax call answered, in order (e.g. "ajax_GetFlowerList.aspx").
	public List<string> RequestLog = new List<string>();

	public Account FindByKey(string user_key)
	{
		long key;
		Account a;
		if (!long.TryParse(user_key, NumberStyles.Integer, CultureInfo.InvariantCulture, out key)) return null;
		return Accounts.TryGetValue(key, out a) ? a : null;
	}

	public Account FindByUuid(string uuid)
	{
		return Accounts.Values.FirstOrDefault(a => !a.Deleted && a.Uuid == uuid);
	}

	public Account FindByNick(string nick)
	{
		return Accounts.Values.FirstOrDefault(a => !a.Deleted && string.Equals(a.Nick, nick, StringComparison.OrdinalIgnoreCase));
	}

	// Login type: 1 facebook (by id), 2 own id, 3 google (by token), 4 apple (by id).
	public Account FindByLogin(int type, string id)
	{
		return Accounts.Values.FirstOrDefault(a => !a.Deleted && a.Logins.ContainsKey(type) && a.Logins[type] == id);
	}

	public class Account
	{
		public string Uuid;
		public long UserKey;
		public long ServiceSerial;
		public bool Banned;
		public bool Deleted;
		public DateTime LastLogin = DateTime.Now;

		// type → login id (1 facebook id/email, 2 own id, 3 google token, 4 apple id); 0 guest has none.
		public Dictionary<int, string> Logins = new Dictionary<int, string>();
		public string FacebookToken;
		// Own id (type 2): hashes as the game sends them (scr_PasswordEnc), the question as text.
		public string PasswordHash;
		public string Question;
		public string AnswerHash;
		// One-time key ajax_IsItCorrectAnswer hands out for ajax_ChangePassword.
		public string ResetKey;

		public string Nick = "";
		public string Comment = "";
		public string Avata = "1";
		public string AvataIllust = "0";
		public int CntMandrake;
		public int CntIllust;
		public string BadgeSlot1 = "0";
		public string BadgeSlot2 = "0";
		public string BadgeSlot3 = "0";
		public string Adid = "";
		public string PushToken = "";
		public bool Push = true;
		public string ContentsVersion = "";
		public string BuildNo = "";

		// //udata: index 1 money, 2 star, 8 heart (ItemType).
		public int[] UserData = new int[9];
		public int Money { get { return UserData[1]; } set { UserData[1] = value; } }
		public int Star { get { return UserData[2]; } set { UserData[2] = value; } }
		public int Heart { get { return UserData[8]; } set { UserData[8] = value; } }

		// Slot lists (value at position n = count of id n): mandrakes normal/rare/mix, inventory,
		// tutorial flags, materials, expeditions completed.
		public List<int> BookNormal = new List<int>();
		public List<int> BookRare = new List<int>();
		public List<int> BookMix = new List<int>();
		public List<int> Inventory = new List<int>();
		public List<int> Tutorial = new List<int>();
		public List<int> Materials = new List<int>();
		public List<int> Explored = new List<int>();
		// Bought seeds and skins: the owned illust ids.
		public HashSet<int> Illusts = new HashSet<int>();

		public Dictionary<int, CoolTime> CoolTimes = new Dictionary<int, CoolTime>();
		public Dictionary<int, Flower> Flowers = new Dictionary<int, Flower>();
		public HashSet<int> Badges = new HashSet<int>();
		public HashSet<int> CollectQuestsDone = new HashSet<int>();
		// RewardRecordType (0 normal, 1 rare, 2 mix share) → mandrake ids rewarded.
		public Dictionary<int, HashSet<int>> RewardRecords = new Dictionary<int, HashSet<int>>();

		public HashSet<long> Friends = new HashSet<long>();
		// user keys that asked this account for friendship, oldest first.
		public List<long> FriendRequests = new List<long>();
		// friend → last time this account sent them a present.
		public Dictionary<long, DateTime> PresentSent = new Dictionary<long, DateTime>();
		// friends whose present waits here.
		public List<long> PresentsWaiting = new List<long>();
		// Friends whose expedition this account helped, reward not yet taken (one entry per help).
		public List<long> ExploreHelpFrom = new List<long>();
		// friend → when this account last took them along on an expedition.
		public Dictionary<long, DateTime> HelperUsed = new Dictionary<long, DateTime>();

		public List<MailItem> Mails = new List<MailItem>();

		public Expedition Exploring;
		public List<TreasureSlot> TreasureHunt = new List<TreasureSlot>();
		public DateTime TreasureHuntExpires = DateTime.MinValue;

		public int UnityAdsPlays;
		public DateTime UnityAdsCooldownEnd = DateTime.MinValue;
		public DateTime UnityAdsDay = DateTime.Today;

		public int LoginRewardDay;
		public DateTime LoginRewardLast = DateTime.MinValue;

		public long ShareLinkSerial = 1;
		public int ShareLinkAcquired;
		public DateTime ShareLinkDay = DateTime.Today;
		public int Recommended;
		public bool RecommendDone;

		public bool ReviewUpdated;
		public bool ReviewDoNotAsk;
		public HashSet<int> UsedEventKeys = new HashSet<int>();

		// A cool-time of length seconds starting now (e.g. a pot, id 5..9/12, with its seed item).
		public CoolTime SetCoolTime(int id, int itemId, int lengthSeconds)
		{
			CoolTime c = new CoolTime { Id = id, ItemId = itemId, Start = DateTime.Now, Length = Math.Max(0, lengthSeconds) };
			CoolTimes[id] = c;
			return c;
		}

		public static int Get(List<int> slots, int id)
		{
			return id >= 0 && id < slots.Count ? slots[id] : 0;
		}

		public static void Inc(List<int> slots, int id, int count)
		{
			if (id < 0) return;
			while (slots.Count <= id) slots.Add(0);
			slots[id] += count;
		}

		public static string Join(List<int> slots)
		{
			return string.Join(",", slots.Select(v => v.ToString(CultureInfo.InvariantCulture)));
		}

		// kind 0 normal, 1 rare, 2 mix
		public List<int> Book(int kind)
		{
			return kind == 1 ? BookRare : kind == 2 ? BookMix : BookNormal;
		}

		// ItemType index into UserData (1 money, 2 star, 8 heart).
		public int Currency(int index)
		{
			return index >= 0 && index < UserData.Length ? UserData[index] : 0;
		}

		public void AddCurrency(int index, int amount)
		{
			if (index < 0) return;
			if (index >= UserData.Length) Array.Resize(ref UserData, index + 1);
			UserData[index] += amount;
		}
	}

	// A cool-time: id → end time and item (1 sprinkler, 4 material gacha, 10/11 ladybugs, 5..9/12 pots).
	public class CoolTime
	{
		public int Id;
		public int ItemId;
		public DateTime Start;
		public int Length;	// seconds
		public DateTime End { get { return Start.AddSeconds(Length); } }
		public int RestSeconds { get { return (int)Math.Round((End - DateTime.Now).TotalSeconds); } }
	}

	// A flower in a pod (1..use_flower_count).
	public class Flower
	{
		public int PodId;
		public int PodKey;
		public int MandrakeId;	// 0 = weed
		public int Rare;	// mandrake kind 0 normal, 1 rare, 2 mix
		public int SeedType;
		public DateTime Start;
		public int GrowSeconds;	// endtime_scalar, less after watering
		public int OriginSeconds;	// endtime_scalar_origin
		// Ripe from the whole second of its end: the game keeps end times to whole seconds.
		public bool Ready { get { DateTime end = Start.AddSeconds(GrowSeconds); return DateTime.Now >= end.AddTicks(-(end.Ticks % TimeSpan.TicksPerSecond)); } }
	}

	public class MailItem
	{
		public int Key;
		public string Title = "";
		public string Message = "";
		public int ItemType;	// 0 = notice, 1 currency, 2 item, 3/4/5 mandrake normal/rare/mix
		public int ItemId;
		public int ItemCount;
		public bool Received;
		public DateTime Sent = DateTime.Now;
	}

	public class Expedition
	{
		public int ExploreId;
		public DateTime End;
		public bool Unlimited;
		public int RewardType;
		public int RewardId;
		public int RewardCount;
		public List<long> Helpers = new List<long>();
	}

	public class TreasureSlot
	{
		public int SlotIdx;
		public int MandrakeType;	// mandrake kind + 3
		public int MandrakeId;
		public bool Complete;
	}
}
