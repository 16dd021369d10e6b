// Stand-in for the maker's patch and resource servers: version.cfg, bundle lists, bundles, notices, images.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

public partial class GameServer
{
	// A 1x1 transparent PNG.
	static readonly byte[] BlankPng = Convert.FromBase64String(
		"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

	Dictionary<string, string> bundleCatalog;

	//====================================================================================
	// res/...
	//====================================================================================
	Reply ServeResource(string path)
	{
		string[] parts = path.Split('/');
		string file = parts[parts.Length - 1];

		if (parts.Length == 3 && parts[0] == "global" && (parts[1] == "Android" || parts[1] == "iOS") && file == "version.cfg")
			return Reply.Text(VersionCfg(), "text/xml; charset=utf-8");

		if (parts.Length == 4 && parts[0] == "global" && (parts[1] == "Android" || parts[1] == "iOS") && parts[2] == State.BundleFolder)
		{
			if (file == State.UpdateListName)
				return Reply.Xml(UpdateList(BundleCatalog().Keys));
			return ServeBundle(file);
		}

		if (parts.Length == 2 && parts[0] == "global")
		{
			if (file == "share_media_list.cfg")
				return Reply.Xml(new XElement("share_media", new XElement("items", State.ShareMedia.Select(n => new XElement(n)))));
			// AssetBundleLoader's extra lists: "<name>.cfg" lists the bundle "<name>.unity3d" beside it.
			if (file.EndsWith(".cfg"))
				return Reply.Xml(UpdateList(new[] { file.Substring(0, file.Length - 4) + ".unity3d" }));
			if (file.EndsWith(".unity3d"))
				return ServeBundle(file);
		}

		if (parts.Length == 3 && parts[0] == "local" && parts[1] == Tables.DevSetting("NoticeResourceFolder") && file == "notice.cfg")
			return Reply.Xml(new XElement("notice", new XElement("aos_list",
				State.Notices.Select((n, i) => new XElement("notice_" + (i + 1), new XAttribute("file_name", n.FileName), new XAttribute("link", n.Link ?? ""))))));

		// In this stub every name ending in .png, under any path and in any letter case, gets the
		// same blank image back, where a real resource server would send the picture that name
		// stands for.
		if (file.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
			return Reply.Bytes(BlankPng, "image/png");

		return Reply.Status(404, "not found");
	}

	string VersionCfg()
	{
		XElement root = new XElement("version",
			new XElement("server", new XAttribute("value", State.ServerValue)),
			State.ListedAppVersions.Select(v => new XElement("client_" + v, new XAttribute("value", v))),
			new XElement("content", new XAttribute("value", State.ContentVersion)),
			new XElement("path", new XAttribute("value", State.BundleFolder)));
		return root.ToString(SaveOptions.DisableFormatting);
	}

	XElement UpdateList(IEnumerable<string> names)
	{
		return new XElement("updatelist", names.Select(n =>
		{
			string v;
			if (!State.BundleVersions.TryGetValue(n, out v)) v = State.ContentVersion;
			return new XElement("file", new XAttribute("name", n), new XAttribute("version", v));
		}));
	}

	Reply ServeBundle(string file)
	{
		if (State.FailingBundles.Contains(file)) return Reply.Status(404, "not found");
		string text;
		if (!BundleCatalog().TryGetValue(file, out text))
		{
			// A voice list's bundle not in the catalog: the clip named like the bundle.
			text = Asset(file.Replace(".unity3d", ""), "AudioClip");
		}
		// In this stub a bundle's body is UTF-8 text with one "name<tab>types" line per asset,
		// unlike a real Unity AssetBundle, which is a binary archive of serialized assets.
		return Reply.Bytes(Encoding.UTF8.GetBytes(text), "application/octet-stream");
	}

	//====================================================================================
	// Bundles: the names and assets the game loads, from its tables
	//====================================================================================
	const string Collection = "GameObject\ttk2dSpriteCollectionData";
	const string Animation = "GameObject\ttk2dSpriteAnimation";

	static string Asset(string name, string types)
	{
		return name + "\t" + types + "\n";
	}

	Dictionary<string, string> BundleCatalog()
	{
		if (bundleCatalog != null) return bundleCatalog;
		Dictionary<string, string> c = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		Action<string, string> add = (bundle, lines) =>
		{
			string key = bundle + ".unity3d";
			string old;
			c[key] = c.TryGetValue(key, out old) ? (old.Contains(lines) ? old : old + lines) : lines;
		};
		string[] mands = { "db_mand_list_normal", "db_mand_list_rare", "db_mand_list_mix" };

		add("icon_mix", Asset("atlas_icon_mix", Collection));
		add("icon_illust", Asset("atlas_icon_illust", Collection));
		add("icon_badge", Asset("atlas_equip", Collection) + Asset("clip", Animation));
		add("icon_collection_reward", Asset("atlas_icon_collection_reward", Collection));
		add("house_hiru", Asset("atlas_house_hiru", Collection));
		add("house_yoru", Asset("atlas_house_yoru", Collection));

		// Mandrake groups; the pot fx and icons also go by the seed's item id.
		List<string> groups = Tables.Values("group", "db_mand_list_normal", "db_mand_list_rare");
		foreach (string s in Tables.Values("item_id", "db_seed_list"))
			if (!groups.Contains(s)) groups.Add(s);
		foreach (string g in groups)
		{
			add("icon_mand_group" + g, Asset("atlas_icon_mand_group" + g, Collection));
			add("mand_group_" + g, Asset("atlas_mand_group" + g, Collection) + Asset("clip", Animation));
			add("ani_group_" + g, Asset("ani_group_" + g, Collection) + Asset("clip", Animation));
			add("mand_fx_" + g, Asset("atlas_mand_fx_" + g, Collection));
		}
		// Mix mandrakes and special animations: a bundle named after the asset.
		foreach (string a in Tables.Values("asset", "db_mand_list_mix").Concat(Tables.Values("anime_asset", mands)))
			add(a, Asset(a, Collection) + Asset("clip", Animation));

		// Voices: harvest voices by voice_asset, dot voices by voice_dot_asset, one bundle per voice_detail.
		foreach (string t in mands)
			foreach (Dictionary<string, string> r in Tables.Rows(t))
			{
				if (Usable(r, "voice_asset") && Usable(r, "voice")) add(r["voice_asset"], Asset(r["voice"], "AudioClip"));
				if (Usable(r, "voice_dot_asset") && Usable(r, "voice_dot")) add(r["voice_dot_asset"], Asset(r["voice_dot"], "AudioClip"));
				if (Usable(r, "voice_detail")) add(r["voice_detail"], Asset(r["voice_detail"], "AudioClip"));
			}
		foreach (string v in Tables.Values("voice_detail", "db_illust_list_v2"))
			add(v, Asset(v, "AudioClip"));
		foreach (Dictionary<string, string> r in Tables.Rows("db_tutorial_detail"))
			if (Usable(r, "voice") && Usable(r, "voice_part")) add("voice_tutorial_" + r["voice_part"], Asset(r["voice"], "AudioClip"));

		// Garden skins and story backgrounds.
		foreach (Dictionary<string, string> r in Tables.Rows("db_item_skins"))
		{
			if (!Usable(r, "item_id")) continue;
			if (r["type"] == "2") add("garden_bg_" + r["item_id"], Asset("atlas_garden_bg_" + r["item_id"], Collection));
			if (r["type"] == "3") add("garden_table_" + r["item_id"], Asset("atlas_garden_table_" + r["item_id"], Collection));
		}
		foreach (string n in Tables.Values("tamhum_bg_no", "db_tamhum_list").Concat(Tables.Values("story_bg_no", "db_story_list")))
			add("story_bg_" + n, Asset("atlas_story_bg_" + n, Collection));

		bundleCatalog = c;
		return c;
	}

	static bool Usable(Dictionary<string, string> r, string column)
	{
		string v;
		return r.TryGetValue(column, out v) && v != "" && v != "-" && v != "null";
	}
}
