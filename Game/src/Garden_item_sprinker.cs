/*
 * Runs a garden sprinkler: at start it gathers the flower objects of every opened pot, reads the
 * sprinkler's cooldown record and item row, and sets its sprite. Until the cooldown runs out,
 * Update compares the stored rain time with the clock each frame, and then marks the sprinkler
 * ready and starts its animation and particles. A touch while ready sends a reduce-time request,
 * and its reply rewrites each flower's time, reloads the flower, resets the cooldown and plays
 * rain. FindNewReduceTime sends a second request type that updates flowers the same way but leaves
 * the cooldown alone.
 */
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;

public class Garden_item_sprinker : MonoBehaviour
{

    /// <summary>
    /// Filled in Start in pot order, four flowers per open pot, and indexed by server podid minus
    /// one; podid 5 maps to element 4, which is the first flower of the second open pot.
    /// </summary>
    public List<GameObject> flowerList = new List<GameObject>();

    public ParticleSystem fx_splinker;

    private int totalTime;
    private System.DateTime rainTime;
    private System.DateTime nTime;
    private System.TimeSpan cTime;
    /// <summary>
    /// Set once the cooldown has elapsed; RainBtnTouch uses it to choose between sending the
    /// request and opening the info panel.
    /// </summary>
    private bool resetOk = false;
    /// <summary>
    /// While true, Update stops polling; it is cleared after a reset or a failed request so polling
    /// starts again.
    /// </summary>
    private bool nowFull = false;


    tk2dSprite _water;

    private int prevHour;

    Dictionary<string, string> getDB = new Dictionary<string, string>();

    void Start()
    {
        for (int i = 1; i <= 6; i++)
        {
            // A pot counts as open when its setting contains "1"; closed pots add no flowers.
            if (msystem.SettingLoad("pot" + i.ToString() + "_system_open").Contains("1"))
            {
                Debug.Log(i.ToString());
                GameObject currPot = GameObject.Find("Pot" + i.ToString());

                for (int j = 1; j <= 4; j++)
                {
                    flowerList.Add(currPot.transform.Find("Flower" + j.ToString()).gameObject);
                }
            }
        }

        nowFull = false;

        // Particles stay off until ShowRainTime finds the cooldown elapsed.
        fx_splinker.enableEmission = false;

        LoadGardenItem();
    }

    public void LoadGardenItem()
    {
        resetOk = false;

        // Cooldown slot 1: index 2 holds the next rain time and index 3 the item id. A missing
        // record is reset with item id 1 and read again.
        string[] coolTime = msystem.LoadCoolTime(1);
        if (coolTime == null)
        {
            msystem.ResetCoolTime(1, 1);
            coolTime = msystem.LoadCoolTime(1);
        }

        rainTime = System.DateTime.Parse(coolTime[2]);

        // Takes the first matching row; getDB later supplies the image, reduce_time and
        // regen_time.
        getDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_garden_items", "id", coolTime[3])[0];

        // A saved skin is stored under an encrypted key and decrypted on read; an empty value
        // falls back to the item row's image.
        string temp_current_seedskin = Load.LoadString((new SimpleAES()).Encrypt("KEY-SprinkerImage"));

        if (!string.IsNullOrEmpty(temp_current_seedskin))
        {
            temp_current_seedskin = (new SimpleAES()).Decrypt(temp_current_seedskin);
        }
        else
        {
            temp_current_seedskin = getDB["image"];
        }

        GetComponent<tk2dBaseSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col, temp_current_seedskin);

        // Checked right away so a cooldown that already ran out shows as ready on load.
        ShowRainTime();
       
    }

    private void ShowRainTime()
    {
        nTime = System.DateTime.Now;
        // With rainTime 10:00:30 and now 10:00:00, 30 seconds remain and nothing happens; at
        // 10:00:30 or later the total is zero or less and the ready state starts.
        cTime = rainTime - nTime;

        if (cTime.TotalSeconds <= 0)
        {
            resetOk = true;
            nowFull = true;
            GetComponent<PlayMakerFSM>().Fsm.Event("start_ani");
            fx_splinker.enableEmission = true;
        }
    }

    private void Update()
    {   
        if (!nowFull)
        {
            ShowRainTime();
        }
    }

    public void RainBtnTouch()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(2);
               if (resetOk)
               {
                   // The loading screen opens before the request; ResetCoolTimeData closes it on
                   // success.
                   if (GameObject.Find("Garden_Pot").GetComponent<Garden_Pot_panel>().CheckPotAllFlowerGrowComplete())
                   {
                       GameObject.Find("mainControl").GetComponent<Main_Control>().ShowLoading();

                       SetReduceTime();
                   }
                   else
                   {
                       GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(464), msystem.TextLoad(3), 0, string.Empty);
                   }
               }
               else
               {
                   // Not ready yet: opens the item info panel for the item id in the cooldown
                   // record.
                   GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_Garden_ItemInfo(gameObject, msystem.LoadCoolTime(1)[3].ToInt());
               }
    }    

    public void SetReduceTime()
    {
        string serverUrl = Memory.Instance.serverUrl;
        string paramUrl = "/ajax_ReduceTime_v2.aspx";
        string url = serverUrl + paramUrl;

        Dictionary<string, string> key_val = new Dictionary<string, string>();

        key_val.Add("user_key", Memory.Instance.userkey);
        key_val.Add("uuid", Memory.Instance.uuid);
        key_val.Add("type", "1");
       // Both the reduction and the next cooldown come from the item row, adjusted by the badge in
       // equip slot 1; type "1" marks this sprinkler request.
       int reduce = Equip_Skill.GetSprinklerFlowerReduceTime(getDB["reduce_time"].ToInt(), Memory.Instance.user_Equip_slot_1_badge);
        key_val.Add("reduce_time", reduce.ToString());
        int next_coolTime = Equip_Skill.GetSprinklerCoolTime(getDB["regen_time"].ToInt(), Memory.Instance.user_Equip_slot_1_badge);
        key_val.Add("next_sprinkler_time", next_coolTime.ToString());

        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<ReduceTimeResult>(url, key_val,
              (result) =>
              {
                  RainTimeAccept(result);
              },
              (result, message) =>
              {
                  Fail_Connect(result, message);
              });


    }

    private void Fail_Connect(int result, string message)
    {
        // Resyncs cooldown data through the scene controller and clears nowFull so Update polls
        // again.
        GameObject.Find("sceneControl").GetComponent<sceneControl>().SyncCooltimeData();
        nowFull = false;
    }

    private void RainTimeAccept(ReduceTimeResult reduce)
    {
        int setCnt = msystem.SettingLoad("use_flower_count").ToInt();
        // Stops at the smallest of the use_flower_count setting and the reply count, so a setting
        // of 8 with 12 entries updates 8 flowers; an unsuccessful reply skips the loop.
        for (int i = 0; reduce.is_success && i < setCnt && i < reduce.flowerDatas.Count; i++)
        {
            string _pod_key = reduce.flowerDatas[i].pod_key.ToString();
            string _podid = reduce.flowerDatas[i].podid.ToString();
            int _mandrakeid = reduce.flowerDatas[i].mandrakeid;
            int _rare = reduce.flowerDatas[i].rare;
            int _seedtype = reduce.flowerDatas[i].seedtype;
            int _endtime_scalar = reduce.flowerDatas[i].endtime_scalar;
            string _endtime_scalar_origin = reduce.flowerDatas[i].endtime_scalar_origin.ToString();
            int _resttime = reduce.flowerDatas[i].resttime;
            // The finish time is now minus resttime seconds, so resttime 60 at 12:00:00 gives
            // 11:59:00. It is stored as a string before the flower reloads from it.
            System.DateTime _finishTime = System.DateTime.Now.AddSeconds(_resttime * -1);

            msystem.ChangeFlowerTime(_pod_key, _podid, _finishTime.ToString(), _endtime_scalar, _mandrakeid, _rare, _seedtype, _endtime_scalar_origin);
            flowerList[System.Convert.ToInt32(_podid) - 1].GetComponent<Garden_Flower>().LoadFlower();
        }

        if (reduce.is_success)
        {
            ResetCoolTimeData();
        }
        else
        {
            Fail_Connect(0, "error");
        }

    }

    private void ResetCoolTimeData()
    {
        // Keeps the current item id in the new cooldown, and LoadGardenItem reads back the new
        // rain time. nowFull is cleared after that so Update polls the new cooldown.
        msystem.ResetCoolTime(1, msystem.LoadCoolTime(1)[3].ToInt());
        LoadGardenItem();     

        nowFull = false;

        GetComponent<PlayMakerFSM>().Fsm.Event("stop_ani");
        fx_splinker.enableEmission = false;

        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

        RainFx();
    }

    private void RainFx()
    {
        GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>().PlaySE_ID(10);
        GameObject.Find("effectControl").GetComponent<effectControl>().Fx_Rain();
    }

    /// <summary>
    /// Type "4" sends the new_mandrake_rain_time setting as the reduction amount and does not reset
    /// the sprinkler cooldown.
    /// </summary>
    public void FindNewReduceTime()
    {
        string serverUrl = Memory.Instance.serverUrl;
        string paramUrl = "/ajax_ReduceTime_v2.aspx";
        string url = serverUrl + paramUrl;

        Dictionary<string, string> key_val = new Dictionary<string, string>();

        key_val.Add("user_key", Memory.Instance.userkey);
        key_val.Add("uuid", Memory.Instance.uuid);
        key_val.Add("reduce_time", msystem.SettingLoad("new_mandrake_rain_time"));
        key_val.Add("type", "4");

        UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<ReduceTimeResult>(url, key_val,
            (result) =>
            {
                FindNewReduceTimeAccept(result);
            },
            (result, message) =>
            {
                Fail_Connect_Rain(result, message);
            });
    }

    private void Fail_Connect_Rain(int result, string message)
    {
        // Unlike Fail_Connect, this path closes the loading screen and shows an alert, and it
        // leaves the cooldown state as it is.
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
    }

    private void FindNewReduceTimeAccept(ReduceTimeResult reduce)
    {
        int setCnt = msystem.SettingLoad("use_flower_count").ToInt();
        for (int i = 0; reduce.is_success && i < setCnt && i < reduce.flowerDatas.Count; i++)
        {
            string _pod_key = reduce.flowerDatas[i].pod_key.ToString();
            string _podid = reduce.flowerDatas[i].podid.ToString();
            int _mandrakeid = reduce.flowerDatas[i].mandrakeid;
            int _rare = reduce.flowerDatas[i].rare;
            int _seedtype = reduce.flowerDatas[i].seedtype;
            int _endtime_scalar = reduce.flowerDatas[i].endtime_scalar;
            string _endtime_scalar_origin = reduce.flowerDatas[i].endtime_scalar_origin.ToString();
            int _resttime = reduce.flowerDatas[i].resttime;
            System.DateTime _finishTime = System.DateTime.Now.AddSeconds(_resttime * -1);

            msystem.ChangeFlowerTime(_pod_key, _podid, _finishTime.ToString(), _endtime_scalar, _mandrakeid, _rare, _seedtype, _endtime_scalar_origin);
            flowerList[System.Convert.ToInt32(_podid) - 1].GetComponent<Garden_Flower>().LoadFlower();
        }

        // On success it only closes loading and plays rain; a failed reply goes to Fail_Connect,
        // which resyncs cooldowns and clears nowFull.
        if (reduce.is_success)
        {
            GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

            RainFx();
        }
        else
        {
            Fail_Connect(0, "error");
        }
    }
}
