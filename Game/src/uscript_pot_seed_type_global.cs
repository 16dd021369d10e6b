/*
 * Runs the seed detail panel of the pot shop. A Seed base class loads one seed's table row and the
 * pot's cooldown record when it is constructed, and NormalSeed and RandomSeed fill the panel and
 * run the buy or plant flow. The caller builds a seed and calls ShowInfo, which lays out buttons
 * and labels and ends in Closing; Update refreshes the countdown, and BuyItem handles the player's
 * action. BuyItem either calls PlantSeed directly or opens a Main_Control confirm dialog that is
 * given PlantSeed and PlantSeedError by name. PlantSeed sends a server request, and a result
 * callback saves cooldown, currency and shop data, then redraws the top bar and the pot.
 */
using Veltalor;
using Syderex;
using Syderex.CodeExtensions;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 정해진 씨앗 구매(구매 후 바로 구매 가능).
/// </summary>
public class NormalSeed : Seed
{
    public NormalSeed(GameObject arg_obj_DetailView, int arg_PotID, string arg_SeedID, bool arg_Event) : base(arg_obj_DetailView, arg_PotID, arg_SeedID, arg_Event)
    {

    }

    /// <summary>
    /// Lays out the panel for a fixed seed. It shows the purchase button when the seed is not
    /// owned, or the plant button when it is, and always ends with Closing.
    /// </summary>
    public override void ShowInfo()
    {
        base.ShowInfo();

        // Fixed seeds have no countdown, so Update leaves the description label alone.
        UpdateTime = false;

        // Grade "-" or "0" hides the star. Any other value picks a sprite by name, so grade "3"
        // becomes "UI_grade_star_3".
        if (getDB["seed_grade"] == "-" || getDB["seed_grade"] == "0")
        {
            m_DetailView.seed_grade.gameObject.SetActive(false);
        }
        else {
            m_DetailView.seed_grade.gameObject.SetActive(true);
            m_DetailView.seed_grade.SetSprite(string.Format("UI_grade_star_{0}", getDB["seed_grade"]));
        }        

        // A shop value of "0" for this item_id means the seed is not owned. This is the same test
        // that PurchasedAlready reverses.
        if (msystem.LoadSeedShopData()[getDB["item_id"].ToInt()] == "0")
        {
            m_DetailView.buy_seed_btn.SetActive(true);
            m_DetailView.buying_Message.SetActive(true);
            m_DetailView.random_seeding_btn.SetActive(false);
            

            m_DetailView.have_label_1.SetActive(false);
            m_DetailView.have_label_2.SetActive(false);

            tk2dBaseSprite mybaseSprite = m_DetailView.buy_seed_price_icon.GetComponent<tk2dBaseSprite>();
            // The price icon follows buy_type, and the price text is the raw buy_price column.
            mybaseSprite.SetSprite(msystem.GetIconFromPriceType(getDB["buy_type"]));
            m_DetailView.buy_seed_price_value.GetComponent<tk2dTextMesh>().text = getDB["buy_price"];
        }
        else {
            m_DetailView.buy_seed_btn.SetActive(false);
            m_DetailView.buying_Message.SetActive(false);

            

            // These are the random-seed price widgets; owned fixed seeds plant for free, so they
            // stay hidden.
            m_DetailView.random_seeding_price_icon.SetActive(false);
            m_DetailView.random_seeding_price_value.SetActive(false);
            // When the pot's cooldown record has "0" at index 4 and this seed's item_id at index
            // 3, the plant button and both owned labels are hidden. In every other case they are
            // shown.
            if (LoadPotCoolTimeData[4] == "0" && LoadPotCoolTimeData[3] == getDB["item_id"])
            {
                m_DetailView.random_seeding_btn.SetActive(false);
                m_DetailView.have_label_1.SetActive(false);
                m_DetailView.have_label_2.SetActive(false);
            }
            else
            {
                m_DetailView.random_seeding_btn.SetActive(true);
                m_DetailView.have_label_1.GetComponent<UILabel>().text = msystem.TextLoad(34);//"보유 중";
                m_DetailView.have_label_2.GetComponent<UILabel>().text = msystem.TextLoad(34);//"보유 중";
                m_DetailView.have_label_1.SetActive(true);
                m_DetailView.have_label_2.SetActive(true);
            }
        }
        
        // The table marks line breaks with the literal text "/n", which is turned into a real
        // newline here.
        _discript2.text = getDB[msystem.toLocalizingExtension("discript_2")].Replace("/n", System.Environment.NewLine);
        // Must run last: it fills the shared name, icon and list widgets and raises the show_win
        // event.
        Closing();
    }

    /// <summary>
    /// An owned seed plants at once. Otherwise the player confirms first, and the dialog calls back
    /// PlantSeed or PlantSeedError on the detail view object.
    /// </summary>
    public override void BuyItem()
    {
        if (PurchasedAlready())
        {
            PlantSeed();
        }
        else
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(string.Format(msystem.TextLoad(46), getDB[msystem.toLocalizingExtension("name")]),
                msystem.TextLoad(30), m_obj_DetailView, "PlantSeed", "PlantSeedError");
        }
    }

    /// <summary>
    /// The same entry point serves both steps: an owned seed is planted, and an unowned one is
    /// bought first.
    /// </summary>
    public override void PlantSeed()
    {
        if (PurchasedAlready())
        {
            PlantSeedItem();
        }
        else
        {
            UnlockSeedItem();
        }
    }

    #region private methods
    /// <summary>
    /// 정해진 씨앗 구매.
    /// </summary>
    protected void PlantSeedItem()
    {
        // The loading overlay is closed by SetHaveSeed, or by Fail_ConnectSeeding through
        // Fail_Connect.
        GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();

        string url = Memory.Instance.serverUrl + "/ajax_ChangeCoolTimeInfo_v2.aspx";
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("user_key", Memory.Instance.userkey);
        param.Add("uuid", Memory.Instance.uuid);
        // pot_id is an index into Memory.Instance.pot_id, so the server gets the stored pot id and
        // not the index.
        param.Add("id", Memory.Instance.pot_id[pot_id].ToString());
        // Planting an owned fixed seed sends the unprefixed item_id, with zero money, star and
        // endtime.
        param.Add("item_id", getDB["item_id"]);
        param.Add("key_category", 3.ToString());
        param.Add("money", "0");
        param.Add("star", "0");
        param.Add("endtime", "0");

        // SetHaveSeed handles the parsed reply. Any transport failure goes to Fail_ConnectSeeding.
        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<ChangeCoolTimeInfoResult>(url, param, SetHaveSeed, Fail_ConnectSeeding);
    }

    /// <summary>
    /// Buys the seed with currency. On success, SaveNewUserDataResult records ownership and offers
    /// to plant.
    /// </summary>
    protected void UnlockSeedItem()
    {
        // Index buy_type of the user data is the balance to check. For example, buy_type "2" with
        // buy_price "50" needs LoadUserData()[2] >= 50.
        if (msystem.LoadUserData()[getDB["buy_type"].ToInt()] >= getDB["buy_price"].ToInt())
        {
            GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(5);
            GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
            string url = Memory.Instance.serverUrl + "/ajax_BuyIllust.aspx";
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("user_key", Memory.Instance.userkey);
            param.Add("uuid", Memory.Instance.uuid);
            // Indices 1 and 2 of the user data are the money and star balances, the same slots
            // that GetUserDataResult overwrites.
            param.Add("current_money", msystem.LoadUserData()[1].ToString());
            param.Add("current_star", msystem.LoadUserData()[2].ToString());
            param.Add("illust_id", getDB["item_id"]);
            // Only buy_type "1" (money) and "2" (star) add a cost. Any other value sends neither
            // the money nor the star parameter.
            if (getDB["buy_type"] == "1")
            {
                param.Add("money", getDB["buy_price"]);
                param.Add("star", "0");
            }
            else if (getDB["buy_type"] == "2")
            {
                param.Add("money", "0");
                param.Add("star", getDB["buy_price"]);
            }

            UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<BuyIllustResult>(url, param, SaveNewUserDataResult, Fail_Connect);
        }
        else
        {
            // When the balance is too low, the shop opens with text buy_type + 30. For example,
            // buy_type 1 uses text 31 and buy_type 2 uses text 32.
            GameObject.Find("mainControl").GetComponent<Main_Control>().GoShop(msystem.TextLoad(getDB["buy_type"].ToInt() + 30),
                msystem.TextLoad(3),
                getDB["buy_type"].ToInt());
        }
    }


    /// <summary>
    /// Handles the plant reply for a fixed seed. On success it stores the pot's item id, takes the
    /// balances the server returned, redraws the top bar and pot, and shows the planted seed's
    /// name.
    /// </summary>
    protected void SetHaveSeed(ChangeCoolTimeInfoResult result)
    {
        if (result.is_success)
        {
            // Stores only the item id for the pot, while the random path saves end times as well.
            msystem.SaveCoolTimeIdFromServer(result.id, result.item_id.ToString());

            msystem.ChangeUserData(1, result.money, false);
            msystem.ChangeUserData(2, result.star, false);
            GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();

            GameObject.Find("sceneControl").GetComponent<sceneControl>().Show_PotInfo();
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

            // Item ids above RANDOM_SEED_PREFIX carry the random offset. For example, 1007 is
            // looked up as seed 7 for its name.
            if (result.item_id > RANDOM_SEED_PREFIX)
            {
                GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(string.Format(msystem.TextLoad(37), msystem.LoadSeedDataString((result.item_id - RANDOM_SEED_PREFIX).ToString(), msystem.toLocalizingExtension("name"))), msystem.TextLoad(3));
            }
            else
            {
                GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(string.Format(msystem.TextLoad(37), msystem.LoadSeedDataString(result.item_id.ToString(), msystem.toLocalizingExtension("name"))), msystem.TextLoad(3));
            }

            GameObject.Find("sceneControl").GetComponent<assetbundleControl>().SetAssetBundleFx();
        }
        else
        {
            // A rejected reply shows the generic error and reloads cooldown data from the server,
            // so the local record matches again.
            Fail_Connect(0, "error");
            GameObject.Find("sceneControl").GetComponent<sceneControl>().SyncCooltimeData();
        }

        // The detail window closes whether the request succeeded or failed.
        m_DetailView.Parent_panel.GetComponent<Shop_PotList_Main>().CloseWin();
    }
    #endregion
}

/// <summary>
/// 랜덤씨앗 구매.
/// </summary>
public class RandomSeed : Seed
{
    public RandomSeed(GameObject arg_obj_DetailView, int arg_PotID, string arg_SeedID, bool arg_Event) : base(arg_obj_DetailView, arg_PotID, arg_SeedID, arg_Event)
    {

    }

    /// <summary>
    /// Lays out the panel for a random or group seed. While the pot is cooling down it shows a
    /// countdown; once the cooldown is over it shows the price and the plant button.
    /// </summary>
    public override void ShowInfo()
    {
        base.ShowInfo();

        // The countdown is on by default; Update turns it off once the cooldown ends.
        UpdateTime = true;

        m_DetailView.buy_seed_btn.SetActive(false);
        // The direct buy button never appears for random seeds; they are bought only through the
        // plant button.
        m_DetailView.buying_Message.SetActive(true);

        #region 구매 대기시간과 별 UI
        m_DetailView.have_label_1.SetActive(false);
        m_DetailView.have_label_2.SetActive(false);
        m_DetailView.random_seeding_price_icon.SetActive(true);
        m_DetailView.random_seeding_price_value.SetActive(true);

        #endregion
        m_DetailView.seed_grade.gameObject.SetActive(false);

        // The final description is cached so that Update can swap it in when the countdown reaches
        // zero.
        UpdateGroupSeedString = getDB[msystem.toLocalizingExtension("discript_2")].Replace("/n", System.Environment.NewLine);
        // cTime was computed in the constructor. A positive value means the pot is still cooling
        // down.
        if (cTime.TotalSeconds > 0) 
        {
            m_DetailView.random_seeding_btn.SetActive(false);
            // load_show_str receives hours, minutes and seconds. For example, 1 h 2 min 3 s passes
            // 1, 2 and 3.
            _discript2.text = string.Format(load_show_str, cTime.Hours, cTime.Minutes, cTime.Seconds);
        }
        else
        {
            m_DetailView.random_seeding_btn.SetActive(true);

            tk2dBaseSprite mybaseSprite = m_DetailView.random_seeding_price_icon.GetComponent<tk2dBaseSprite>();
            mybaseSprite.SetSprite(msystem.GetIconFromPriceType(getDB["buy_type"]));
            m_DetailView.random_seeding_price_value.GetComponent<tk2dTextMesh>().text = getDB["buy_price"];

            _discript2.text = UpdateGroupSeedString;

            // A group seed that is ready stops the timer here. A non-group seed keeps UpdateTime
            // set, so the next Update writes the same text and then stops.
            if (getDB["seed_type"] == "group")
            {
                UpdateTime = false;
            }
        }

        Closing();
    }

    /// <summary>
    /// A paid seed asks for confirmation with a message that fits its kind. A free seed plants at
    /// once.
    /// </summary>
    public override void BuyItem()
    {
        if (getDB["buy_price"] != "0")
        {
            string message = string.Format(msystem.TextLoad(36),
                    getDB[msystem.toLocalizingExtension("name")],
                    getDB["get_min"],
                    getDB["get_max"]);
            // Group seeds list the names of the three seeds in mid_1 to mid_3 with text 480.
            // Otherwise, text 36 shows the name and the get_min to get_max range.
            if (getDB["seed_type"] == "group")
            {
                message = string.Format(msystem.TextLoad(480),
                    msystem.LoadSeedDataString(getDB["mid_1"], msystem.toLocalizingExtension("name")),
                    msystem.LoadSeedDataString(getDB["mid_2"], msystem.toLocalizingExtension("name")),
                    msystem.LoadSeedDataString(getDB["mid_3"], msystem.toLocalizingExtension("name")));
            }
            else if (getDB["get_min"] == getDB["get_max"])
            {
                // A single-set range, where get_min equals get_max, uses text 259 with only that
                // set number.
                message = string.Format(msystem.TextLoad(259), getDB[msystem.toLocalizingExtension("name")], getDB["get_max"]);
                
            }
            GameObject.Find("mainControl").GetComponent<Main_Control>().Confirm(
                message,
                msystem.TextLoad(30), m_obj_DetailView, "PlantSeed", "PlantSeedError"
                );
        }
        else
        {
            PlantSeed();
        }
    }

    /// <summary>
    /// Every random plant is a new purchase, so there is no ownership branch.
    /// </summary>
    public override void PlantSeed()
    {
        RandomSeedItem();
    }

    #region private methods
    /// <summary>
    /// Checks the cooldown and the balance, picks a seed, then posts the plant request with the
    /// cost and the sinsundo end time.
    /// </summary>
    protected void RandomSeedItem()
    {
        // Re-reads the stored cooldown when the button is pressed instead of using cTime, so a
        // panel left open for a long time still sees the current value.
        DateTime beforCoolTime = DateTime.Parse(msystem.LoadCoolTime(Memory.Instance.pot_id[pot_id])[2]);
        double leftTime = (beforCoolTime - DateTime.Now).TotalSeconds;
        if (leftTime > 0)
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(97), msystem.TextLoad(3));
        }
        else if (msystem.LoadUserData()[getDB["buy_type"].ToInt()] >= getDB["buy_price"].ToInt()) 
        {
            GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(5);
            GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();

            string url = Memory.Instance.serverUrl + "/ajax_ChangeCoolTimeInfo_v2.aspx";
            Dictionary<string, string> param = new Dictionary<string, string>();
            // Despite its name, this holds one whole seed row; only its item_id column is used
            // below.
            Dictionary<string, string> seedIDs = new Dictionary<string, string>();
            // Group seeds pick among mid_1 to mid_3 by their mid_prob weights. Other seeds pick
            // from the db_seed_list rows of sets get_min to get_max.
            if (getDB["seed_type"] == "group")
            {
                seedIDs = GetGroupSeedID(getDB["mid_1"],
                   getDB["mid_2"],
                   getDB["mid_3"],
                   getDB["mid_prob_1"].ToInt(), getDB["mid_prob_2"].ToInt(), getDB["mid_prob_3"].ToInt());
            }
            else
            {
                seedIDs = GetRandomSeedID(getDB["get_min"], getDB["get_max"]);
            }

            param.Add("user_key", Memory.Instance.userkey);
            param.Add("uuid", Memory.Instance.uuid);
            param.Add("id", Memory.Instance.pot_id[pot_id].ToString());
            // The picked id is sent with RANDOM_SEED_PREFIX added, so picking 7 sends 1007;
            // SetRandomSeed subtracts it back for display.
            param.Add("item_id", (seedIDs["item_id"].ToInt() + RANDOM_SEED_PREFIX).ToString());
            param.Add("key_category", 2.ToString());
            if (getDB["buy_type"] == "1")
            {
                param.Add("money", getDB["buy_price"]);
                param.Add("star", "0");
            }
            else if (getDB["buy_type"] == "2")
            {
                param.Add("money", "0");
                param.Add("star", getDB["buy_price"]);
            }
            // The endtime value comes straight from the seed's sinsundo column.
            param.Add("endtime", getDB["sinsundo"]);

            UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<ChangeCoolTimeInfoResult>(url, param, SetRandomSeed, Fail_ConnectSeeding);
        }
        else
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().GoShop(msystem.TextLoad(getDB["buy_type"].ToInt() + 30),
                msystem.TextLoad(3),
                getDB["buy_type"].ToInt());
        }
    }

    /// <summary>
    /// Handles the plant reply for a random seed. It differs from SetHaveSeed in saving the
    /// server's end time with the item id.
    /// </summary>
    protected void SetRandomSeed(ChangeCoolTimeInfoResult result)
    {
        if (result.is_success)
        {
            // result.endtime is passed for both time arguments.
            msystem.SaveCoolTimeFromServer(result.id, result.endtime.ToString(), result.endtime.ToString(), result.item_id .ToString());

            msystem.ChangeUserData(1, result.money, false);
            msystem.ChangeUserData(2, result.star, false);
            GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();

            GameObject.Find("sceneControl").GetComponent<sceneControl>().Show_PotInfo();
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
            if (result.item_id > RANDOM_SEED_PREFIX)
            {
                GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(string.Format(msystem.TextLoad(37),
                    msystem.LoadSeedDataString((result.item_id - RANDOM_SEED_PREFIX).ToString(), msystem.toLocalizingExtension("name"))), msystem.TextLoad(3));
            }
            else
            {
                GameObject.Find("mainControl").GetComponent<Main_Control>().MsgBox(string.Format(msystem.TextLoad(37),
                    msystem.LoadSeedDataString(result.item_id.ToString(), msystem.toLocalizingExtension("name"))), msystem.TextLoad(3));
            }

            GameObject.Find("sceneControl").GetComponent<assetbundleControl>().SetAssetBundleFx();
        }
        else
        {
            Fail_Connect(0, "error");
            GameObject.Find("sceneControl").GetComponent<sceneControl>().SyncCooltimeData();
        }

        // The detail window closes on both outcomes.
        m_DetailView.Parent_panel.GetComponent<Shop_PotList_Main>().CloseWin();
    }

    #endregion
}

/// <summary>
/// 각 씨앗별 부모 클래스.
/// </summary>
public class Seed
{
    /// <summary>
    /// 씨앗 타입.
    /// </summary>
    public enum SEED_TYPE
    {
        NormalSeed = 0,
        RandomeSeed = 1,
        EventSeed = 2
    }

    /// <summary>
    /// Result handlers treat any item id greater than this as offset, and subtract it before
    /// looking up the seed name.
    /// </summary>
    public const int RANDOM_SEED_PREFIX = 1000;
    public const int EVENT_SEED_PREFIX = 2000;
    protected GameObject m_obj_DetailView;
    protected Shop_PotList_Detail m_DetailView;
    protected int pot_id;
    /// <summary>
    /// The seed's table row, keyed by column name; localized columns are read through
    /// toLocalizingExtension.
    /// </summary>
    protected Dictionary<string, string> getDB = new Dictionary<string, string>();

    protected UILabel _discript2;
    /// <summary>
    /// The pot's cooldown record. Index 1 is parsed as the start time, index 2 as the end time, and
    /// indices 3 and 4 are compared in NormalSeed.ShowInfo.
    /// </summary>
    protected string[] LoadPotCoolTimeData;
    protected DateTime coolTime;
    /// <summary>
    /// The time left until coolTime. It turns zero or negative once the cooldown has passed.
    /// </summary>
    protected TimeSpan cTime;
    protected TimeSpan totalT;
    protected int totalTime;
    /// <summary>
    /// Gates Update: only while true does the description label show a ticking countdown.
    /// </summary>
    protected bool UpdateTime;
    /// <summary>
    /// A format string that takes hours, minutes and seconds as arguments 0, 1 and 2.
    /// </summary>
    protected string load_show_str;

    protected bool m_EventSeed;
    protected int m_ID;
    protected int m_ItemID;

    /// <summary>
    /// The description text shown when no countdown is running. Only RandomSeed.ShowInfo sets it,
    /// before any Update can use it.
    /// </summary>
    protected string UpdateGroupSeedString;

    /// <summary>
    /// Everything the subclasses read is loaded here, so the panel needs a "discript2" child and
    /// the seed id must have a table row.
    /// </summary>
    public Seed(GameObject arg_obj_DetailView, int arg_PotID, string arg_SeedID, bool arg_Event)
    {
        // m_ID is the numeric seed id, and m_ItemID is the item_id column of the same row.
        m_ID = arg_SeedID.ToInt();
        m_obj_DetailView = arg_obj_DetailView;
        m_DetailView = arg_obj_DetailView.GetComponent<Shop_PotList_Detail>();
        m_EventSeed = arg_Event;
        pot_id = arg_PotID;

        _discript2 = arg_obj_DetailView.transform.Find("discript2").GetComponent<UILabel>();

        getDB = msystem.LoadSeedDataTypeDictionaryFromID(arg_SeedID);
        m_ItemID = getDB["item_id"].ToInt();

        // The cooldown is looked up by the stored pot id at index pot_id, the same id the requests
        // send.
        LoadPotCoolTimeData = msystem.LoadCoolTime(Memory.Instance.pot_id[pot_id]);
        // DateTime.Parse throws FormatException if the stored end time cannot be parsed.
        coolTime = DateTime.Parse(LoadPotCoolTimeData[2]);
        // The full cooldown length, from the start at index 1 to the end at index 2.
        totalT = coolTime - DateTime.Parse(LoadPotCoolTimeData[1]);
        cTime = coolTime - System.DateTime.Now;
        load_show_str = msystem.TextLoad(95);
    }

    /// <summary>
    /// Shared start of every ShowInfo: it logs and plays the info sound before a subclass lays out
    /// the panel.
    /// </summary>
    public virtual void ShowInfo()
    {

        DebuggingUtility.Log("Seed base - ShowInfo");
        PlaySound("DisplayInfo");
    }

    public virtual void BuyItem()
    {

    }

    public virtual void PlantSeed()
    {

    }

    public virtual void PlantSeedError()
    {

    }

    /// <summary>
    /// Each call recomputes the remaining time. At zero it shows the cached description and clears
    /// UpdateTime, so later calls do nothing until ShowInfo sets it again.
    /// </summary>
    public virtual void Update()
    {
        if (UpdateTime == true) 
        {
            cTime = coolTime - DateTime.Now;

            if (cTime.TotalSeconds <= 0)
            {
                _discript2.text = UpdateGroupSeedString;
                UpdateTime = false;
            }
            else 
            {
                _discript2.text = string.Format(load_show_str, cTime.Hours, cTime.Minutes, cTime.Seconds);
            }
        }
    }

    #region private methods
    /// <summary>
    /// Fills the parts that all seed kinds share, then raises show_win on the panel's PlayMakerFSM.
    /// Group seeds get the three-slot list; other seeds get the mandrake grid and a completion
    /// mark.
    /// </summary>
    protected void Closing()
    {

        m_obj_DetailView.transform.Find("name").GetComponent<UILabel>().text = getDB[msystem.toLocalizingExtension("name")];
        m_obj_DetailView.transform.Find("discript1").GetComponent<UILabel>().text = getDB[msystem.toLocalizingExtension("discript_1")].Replace("/n", System.Environment.NewLine);
        tk2dBaseSprite mybaseSprite = m_obj_DetailView.transform.Find("icon").GetComponent<tk2dBaseSprite>();
        mybaseSprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, getDB["sprite"]);
        // The complete mark is hidden first, so a mark left over from an earlier seed does not
        // carry into this one.
        m_DetailView.complete_icon.SetActive(false);

        if (getDB["seed_type"] == "group")
        {
            m_DetailView.groupseedlist.SetActive(true);
            m_DetailView.mandlist_grid.gameObject.SetActive(false);

            // Child i of the group list reads column mid_{i+1}, so the first child shows mid_1.
            for (int i = 0; i < m_DetailView.groupseedlist.transform.childCount; i++)
            {
                GameObject target = m_DetailView.groupseedlist.transform.GetChild(i).gameObject;
                string seedID = getDB[string.Format("mid_{0}", (i + 1))];
                Dictionary<string, string> seedData = msystem.LoadSeedDataTypeDictionary(seedID);

                // have_bg marks group members that CheckSeedItem reports as already held.
                if (!msystem.CheckSeedItem(seedID))
                {
                    target.transform.Find("have_bg").gameObject.SetActive(false);
                }
                else
                {
                    target.transform.Find("have_bg").gameObject.SetActive(true);
                }


                if (seedData["seed_grade"] == "-" || seedData["seed_grade"] == "0")
                {
                    target.transform.Find("grade").gameObject.SetActive(false);
                }
                else {
                    target.transform.Find("grade").gameObject.SetActive(true);
                    target.transform.Find("grade").GetComponent<tk2dBaseSprite>().SetSprite(string.Format("UI_grade_star_{0}", seedData["seed_grade"]));
                }
                

                // The weight total is the same on every pass. For example, weights 50, 30 and 20
                // give a total of 100.
                float totalP = 0;
                for (int j = 1; j <= 3; j++) {
                    totalP += getDB[string.Format("mid_prob_{0}",j)].ToInt();
                }

                // Each slot shows its weight as a rounded share of the total. With weights 1, 1
                // and 1, each slot shows 33%.
                target.transform.Find("prob").GetComponent<tk2dTextMesh>().text = string.Format("{0}%", Mathf.RoundToInt(getDB[string.Format("mid_prob_{0}", (i + 1))].ToSingle() / totalP*100));

                tk2dBaseSprite mybaseSprite2 = target.transform.Find("icon").GetComponent<tk2dBaseSprite>();
                mybaseSprite2.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, seedData["sprite"]);
            }
        }
        else
        {
            m_DetailView.groupseedlist.SetActive(false);
            m_DetailView.mandlist_grid.gameObject.SetActive(true);

            // The mandrake list is indexed from 0 to Count-1, matching the grid child index.
            Dictionary<int, Dictionary<string, string>> mandrakes = msystem.MandrakeListCreate(getDB["item_id"]);
            int totalequipCount = 0;

            for (int i = 0; i < m_DetailView.mandlist_grid.transform.childCount; i++)
            {
                GameObject target = m_DetailView.mandlist_grid.transform.GetChild(i).gameObject;

                // Grid slots beyond the mandrake count are hidden, so the grid shows exactly Count
                // entries.
                if (i < mandrakes.Count)
                {
                    target.SetActive(true);
                    tk2dBaseSprite sp = target.GetComponent<tk2dBaseSprite>();

                    // A count above zero means the mandrake is collected. It then shows its real
                    // sprite, fills the collection icon fields and can be touched.
                    int checkBook = msystem.GetMandCount(mandrakes[i]["type"].ToInt(), mandrakes[i]["id"].ToInt());
                    if (checkBook > 0)
                    {
                        totalequipCount++;
                        sp.SetSprite(Memory.Instance.Asset_icon_mand_group_col,
                        msystem.LoadMandrakeSpriteName(mandrakes[i]["type"].ToInt(), mandrakes[i]["id"].ToInt()));
                        target.GetComponent<CollectionBook_Icon>().item_id = mandrakes[i]["id"].ToInt();
                        target.GetComponent<CollectionBook_Icon>().mandrake_id = mandrakes[i]["id"].ToInt();
                        target.GetComponent<CollectionBook_Icon>().mandrake_type = mandrakes[i]["type"].ToInt();
                        target.GetComponent<CollectionBook_Icon>().item_type = "mand";
                        target.GetComponent<CollectionBook_Icon>().touched = true;
                    }
                    else
                    {
                        target.GetComponent<CollectionBook_Icon>().touched = false;
                        // Uncollected entries show a silhouette: type "0" uses the n sprite, and
                        // any other type uses the r sprite.
                        if (mandrakes[i]["type"] == "0")
                        {
                            sp.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_n_empty");
                        }
                        else
                        {
                            sp.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_r_empty");
                        }

                    }
                }
                else
                {
                    target.SetActive(false);
                }
            }

            // The complete mark needs every listed mandrake collected and a nonzero item_id.
            if (mandrakes.Count == totalequipCount && getDB["item_id"] != "0")
            {
                m_DetailView.complete_icon.SetActive(true);
            }

            // Asks the UIGrid to lay out again, since children were just shown or hidden.
            m_DetailView.mandlist_grid.GetComponent<UIGrid>().repositionNow = true;
        }

        m_obj_DetailView.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }

    /// <summary>
    /// Turns the three group members and their weights into one seed row. The id returned by
    /// ProbCalc2.GetNext is loaded from the seed table.
    /// </summary>
    protected Dictionary<string, string> GetGroupSeedID(string seed1, string seed2, string seed3, int prob1, int prob2, int prob3)
    {
        string[] seedIDs = new string[]{seed1, seed2, seed3};
        int[] probs = new int[] { prob1, prob2, prob3};


        ProbCalc2 probcalc = new ProbCalc2(seedIDs, probs);

        
        return msystem.LoadSeedDataTypeDictionary(probcalc.GetNext());
    }

    /// <summary>
    /// Joins the db_seed_list rows of every random_set from min to max, inclusive, and returns one
    /// of them chosen by ProbCalc2 from their random_prob values. For example, min "3" and max "4"
    /// join both sets' rows into a single list.
    /// </summary>
    protected Dictionary<string, string> GetRandomSeedID(string min, string max)
    {
        Dictionary<int, Dictionary<string, string>> seedRows = new Dictionary<int, Dictionary<string, string>>();
        int countNum = 0;
        for (int i = min.ToInt(); i <= max.ToInt(); i++)
        {
            Dictionary<int, Dictionary<string, string>> setRows = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_seed_list", "random_set", i.ToString());
            // Rows are read by keys 0 to Count-1, so FindData must number its rows that way.
            for (int j = 0; j < setRows.Count; j++)
            {
                seedRows.Add(countNum, setRows[j]);
                countNum++;
            }
        }

        string[] seedIDs = new string[seedRows.Count];
        int[] probs = new int[seedRows.Count];

        for (int i = 0; i < seedRows.Count; i++)
        {
            // Each row's position, as a string, is its id for ProbCalc2, so the id picked can be
            // parsed back to an index into seedRows.
            seedIDs[i] = i.ToString();
            probs[i] = seedRows[i]["random_prob"].ToInt();
        }

        ProbCalc2 probcalc = new ProbCalc2(seedIDs, probs);

        int pickedIndex = probcalc.GetNext().ToInt();
        if (Memory.Instance.ReviewMode && pickedIndex > Memory.Instance.ReviewGroupLimit)
        {
            pickedIndex = 1;
        }

        // The caller reads this row's item_id and adds the random prefix.
        return seedRows[pickedIndex];
    }

    /// <summary>
    /// True when the shop data holds anything other than "0" for this seed's item_id.
    /// </summary>
    protected bool PurchasedAlready()
    {
        if (msystem.LoadSeedShopData()[getDB["item_id"].ToInt()] != "0")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 거래가 성공적으로 처리된 경우 NewUserData를 Save합니다.
    /// </summary>
    /// <param name="result">구매 결과.</param>
    protected void SaveNewUserDataResult(BuyIllustResult result)
    {

        // Code 0 means the purchase went through. Codes 511 and 517 start a resync of currency or
        // illust data, and any other code shows the generic error.
        if (result.result == 0)
        {
            // Records ownership first, so PurchasedAlready is true when the dialog below calls
            // BuyItem.
            msystem.SaveSeedShopData(result.illust_id);
            msystem.ChangeUserData(1, result.money, false);
            msystem.ChangeUserData(2, result.star, false);
            GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();

            GameObject.Find("sceneControl").GetComponent<sceneControl>().Show_PotInfo();
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

            // The first button calls BuyItem on the detail view, which now plants the owned seed;
            // the other two call CancelConfirm.
            GameObject.Find("mainControl").GetComponent<Main_Control>().ConfirmTypeTowBtn(
                string.Format(msystem.TextLoad(405), msystem.LoadSeedDataString(getDB["item_id"], msystem.toLocalizingExtension("name"))),
                msystem.TextLoad(406),
                msystem.TextLoad(407),
                m_DetailView.gameObject, 
                "BuyItem", 
                "CancelConfirm",
                "CancelConfirm");
            // Reopens the window for this pot and seed, so the panel is drawn again as owned.
            m_DetailView.Parent_panel.GetComponent<Shop_PotList_Main>().ShowWindow(pot_id, getDB["id"]);
        }
        else if (result.result == 511)
        {
            // The loading overlay stays open during the resync; GetUserDataResult or Fail_Connect
            // closes it.
            SyncDataNow();
        }
        else if (result.result == 517)
        {
            SyncIllustData();
        }
        else
        {
            Fail_Connect(0, "error");
        }
    }

    /// <summary>
    /// Fetches the server's currency balances and hands them to GetUserDataResult.
    /// </summary>
    protected void SyncDataNow()
    {
        string url = Memory.Instance.serverUrl + "/ajax_GetCurrency.aspx";
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("user_key", Memory.Instance.userkey);
        param.Add("uuid", Memory.Instance.uuid);

        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<GetCurrencyResult>(url, param, GetUserDataResult, Fail_Connect);
    }

    protected void SyncIllustData()
    {
        string url = Memory.Instance.serverUrl + "/ajax_GetIllust.aspx";
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("user_key", Memory.Instance.userkey);
        param.Add("uuid", Memory.Instance.uuid);

        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<GetIllustResult>(url, param, this.GetIllustResult, Fail_Connect);
    }

    /// <summary>
    /// Overwrites only indices 1, 2 and 8 with money, star and heart, keeps the other slots, and
    /// saves the whole array.
    /// </summary>
    protected void GetUserDataResult(GetCurrencyResult result)
    {
        int[] buyItems = msystem.LoadUserData();
        buyItems[1] = result.money;
        buyItems[2] = result.star;
        buyItems[8] = result.heart;

        msystem.SaveUserData(buyItems);

        GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(105), msystem.TextLoad(3));
    }

    /// <summary>
    /// Replaces the cached illust data wholesale with the server's copy, then tells the player with
    /// text 105.
    /// </summary>
    protected void GetIllustResult(GetIllustResult result)
    {
        Memory.Instance.LoadIllustData = result.illust;
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(105), msystem.TextLoad(3));
    }

    /// <summary>
    /// Both arguments are ignored. Every failure closes the loading overlay and shows text 38.
    /// </summary>
    protected void Fail_Connect(int result, string message)
    {
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3));
    }

    /// <summary>
    /// Failures during planting also resync the cooldown data, so the pot's local record matches
    /// the server.
    /// </summary>
    protected void Fail_ConnectSeeding(int result, string message)
    {
        Fail_Connect(0, "error");
        GameObject.Find("sceneControl").GetComponent<sceneControl>().SyncCooltimeData();
    }

    /// <summary>
    /// Only "DisplayInfo" maps to a sound, effect 9. Any other key plays nothing.
    /// </summary>
    protected void PlaySound(string arg_Index)
    {
         switch(arg_Index)
         {
             case "DisplayInfo":
                 GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(9);
                 break;
         }
     }

    /// <summary>
    /// Passing false does nothing; it does not hide an overlay that is already showing.
    /// </summary>
    protected void ShowLoading(bool arg_Flag)
     {
         if (arg_Flag == true)
         {
             GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();
         }
         
     }
    #endregion
}
