// Stand-in for the maker's game server: shop list and purchases, seeds/skins (illusts), badges and emoticons.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Account = ServerState.Account;

public partial class GameServer
{
	void RegisterShop()
	{
		Handle("ajax_GetShopInfo_v3.aspx", GetShopInfo);
		Handle("ajax_Purchase_v3.aspx", Purchase);
		Handle("ajax_BuyIllust.aspx", BuyIllust);
		Handle("ajax_BuyBadge.aspx", BuyBadge);
		Handle("ajax_ChangeBadge.aspx", ChangeBadge);
		Handle("ajax_GetBadgeInventoryList.aspx", GetBadgeInventoryList);
	}

	//====================================================================================
	// Shop
	//====================================================================================
	Reply GetShopInfo(Request req)
	{
		if (State.FindByKey(req.Str("UserKey")) == null) return Denied();
		JsonArray list = new JsonArray();
		foreach (ServerState.ShopItem s in State.ShopItems)
			list.Add(new JsonObject {
				["id"] = s.Id, ["icon"] = s.Icon, ["get_type"] = s.GoodsType, ["get_value"] = s.GoodsValue,
				["description"] = s.Description, ["price_type"] = s.PriceType, ["price_value"] = s.PriceValue,
				["price_android"] = s.PriceAndroid, ["price_ios"] = s.PriceIos, ["dc"] = s.Dc, ["show_new"] = s.ShowNew,
				["iap_id"] = s.IapId, ["product_id"] = s.ProductId,
			});
		return Reply.Json(new JsonObject { ["m_Version"] = State.ShopVersion, ["market_type"] = req.Int("market_type"), ["shopInfos"] = list });
	}

	// m_Result 0 ok, 2 unknown item or old list, 3 no receipt / receipt used / not the store's receipt of this product, 511 balances differ, 532 short.
	Reply Purchase(Request req, Account a)
	{
		ServerState.ShopItem item = State.ShopItems.FirstOrDefault(s => s.IapId == req.Str("IAPID"));
		int result = 0;
		string receipt = req.Unescaped("ReceiptToken");
		if (item == null || req.Str("ShopVersion") != State.ShopVersion) result = 2;
		else if (a.Star != req.Int("Star") || a.Money != req.Int("Money") || a.Heart != req.Int("Heart")) result = 511;
		else if (item.PriceType == 0 && (string.IsNullOrEmpty(receipt) || State.UsedReceipts.Contains(receipt) || !StoreSigned(receipt, item.ProductId))) result = 3;
		else if (item.PriceType != 0 && a.Currency(item.PriceType) < item.PriceValue) result = 532;

		JsonObject o = new JsonObject { ["m_Result"] = result, ["m_PaymentType"] = 0, ["m_PaymentAmount"] = 0, ["m_MerchandiseType"] = 0, ["m_MerchandiseAmount"] = 0 };
		if (result != 0) return Reply.Json(o);

		if (item.PriceType == 0) State.UsedReceipts.Add(receipt);
		else if (item.PriceType == WateringCan) Account.Inc(a.Inventory, WateringCan, -item.PriceValue);
		else a.AddCurrency(item.PriceType, -item.PriceValue);
		if (item.GoodsType == WateringCan) Account.Inc(a.Inventory, WateringCan, item.GoodsValue);
		else a.AddCurrency(item.GoodsType, item.GoodsValue);

		o["m_PaymentType"] = item.PriceType;
		o["m_PaymentAmount"] = item.PriceType == 0 ? 0 : item.PriceValue;
		o["m_MerchandiseType"] = item.GoodsType;
		o["m_MerchandiseAmount"] = item.GoodsValue;
		return Reply.Json(o);
	}

	// The store's public key (P-256): a receipt is the store's when its signature of "orderId productId" checks with it.
	const string StorePublicKey = "MFkwEwYHKoZIzj0CAQYIKoZIzj0DAQcDQgAE/G9W58popHZtYiA+UV+stTm9h3McgWvJLLus4t03JeX4sqjQPiePhZYBH8mJ7/PNlY43eE7rTmWJqXAHR7pK0g==";

	static bool StoreSigned(string receipt, string productId)
	{
		try
		{
			JsonObject r = JsonNode.Parse(receipt) as JsonObject;
			if (r == null || (string)r["productId"] != productId) return false;
			string order = (string)r["orderId"];
			using (ECDsa key = ECDsa.Create())
			{
				key.ImportSubjectPublicKeyInfo(Convert.FromBase64String(StorePublicKey), out _);
				return key.VerifyData(Encoding.UTF8.GetBytes(order + " " + productId), Convert.FromBase64String((string)r["signature"]), HashAlgorithmName.SHA256);
			}
		}
		catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidOperationException || e is ArgumentNullException)
		{
			return false;
		}
	}

	//====================================================================================
	// Seeds and skins: 511 balances differ (resync), 517 already owned
	//====================================================================================
	Reply BuyIllust(Request req, Account a)
	{
		int id = req.Int("illust_id");
		int money = req.Int("money"), star = req.Int("star");
		int result = 0;
		if (BalancesDiffer(a, req)) result = 511;
		else if (a.Illusts.Contains(id)) result = 517;
		else if (id <= 0) result = 2;
		else if (!Pay(a, money, star)) result = 532;
		if (result == 0) a.Illusts.Add(id);
		else money = star = 0;
		return Reply.Json(new JsonObject { ["result"] = result, ["illust_id"] = id, ["money"] = money, ["star"] = star });
	}

	//====================================================================================
	// Badges (db_equip_item type 1, bought at the social badge price) and emoticons (type 2, own price)
	//====================================================================================
	Reply BuyBadge(Request req, Account a)
	{
		int id = req.Int("badge_id");
		Dictionary<string, string> row = Tables.Row("db_equip_item", "item_id", id.ToString(CultureInfo.InvariantCulture));
		int money = 0, star = 0, result = 0;
		if (row == null) result = 2;
		else
		{
			int type, price;
			if (row["type"] == "1")
			{
				type = Tables.SettingInt("social_item_badge_price_type");
				price = Tables.SettingInt("social_item_badge_price_value");
			}
			else
			{
				type = ServerTables.ToInt(row["price_type"]);
				price = ServerTables.ToInt(row["price"]);
			}
			Price(type, price, out money, out star);
			if (BalancesDiffer(a, req)) result = 511;
			else if (a.Badges.Contains(id)) result = 517;
			else if (!Pay(a, money, star)) result = 532;
		}
		if (result == 0) a.Badges.Add(id);
		else money = star = 0;
		return Reply.Json(new JsonObject { ["result"] = result, ["badgeId"] = id, ["useMoney"] = money, ["useStar"] = star });
	}

	// badge_slot_number 1 badge, 2 emoticon; badge_id 0 empties the slot.
	Reply ChangeBadge(Request req, Account a)
	{
		int id = req.Int("badge_id"), slot = req.Int("badge_slot_number");
		int result = 0;
		if (slot != 1 && slot != 2) result = 2;
		else if (id != 0 && !a.Badges.Contains(id)) result = 3;
		if (result == 0)
		{
			if (slot == 1) a.BadgeSlot1 = id.ToString(CultureInfo.InvariantCulture);
			else a.BadgeSlot2 = id.ToString(CultureInfo.InvariantCulture);
		}
		return Reply.Json(new JsonObject { ["result"] = result, ["badgeSlotNumber"] = slot, ["badgeId"] = id });
	}

	Reply GetBadgeInventoryList(Request req, Account a)
	{
		JsonArray list = new JsonArray();
		foreach (int id in a.Badges.OrderBy(b => b)) list.Add(id);
		return Reply.Json(new JsonObject { ["result"] = 0, ["badge_inventory"] = list });
	}
}
