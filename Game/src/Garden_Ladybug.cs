/*
 * Runs one garden ladybug, driven by the PlayMaker state machine on the same object. Start removes
 * the bug when its setting is "0", loads its row from db_ladybug_list and fires "next". Each
 * private step sets FSM variables and answers with an event ("next", "back", "hide" or "kill"), so
 * these steps and the FSM take turns moving things forward. A bug appears only after its cooldown
 * slot (10 + BugType) has run out and a percentage roll passes. Touching an active bug sends a
 * reward request, and a successful reply credits currency, stores the new cooldown and hides the
 * bug.
 */
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;

public class Garden_Ladybug : MonoBehaviour
{

    /// <summary>
    /// 0 picks the coin-only path and the "ladybug_small_using" setting. Any other value picks the
    /// coin-or-star path, the "ladybug_big_using" setting and the chance to fly off screen.
    /// </summary>
    public int BugType = 0;
    public GameObject Fx_Show;
    public GameObject Fx_Kill;
    public string BugID = "1";

    public SkeletonAnimation SkelBug;

    private Object Asset_SDA;

    private Dictionary<string, string> getBugDB = new Dictionary<string, string>();

    /// <summary>
    /// True only between a passed show roll and the first touch. Touched checks it and clears it,
    /// so one appearance pays out once.
    /// </summary>
    private bool bug_active = false;
    private System.DateTime finishTime;
    private System.TimeSpan cTime;

    /// <summary>
    /// Set to 1 when the last touch rolled a star reward and 0 for coins. SaveCoinCompleteStar
    /// passes it to the money effect.
    /// </summary>
    private int get_coin_type = 0;

    private System_Sound _soundControl;
    private effectControl _effectControl;
    private Menu_Top _main_top;
    private PlayMakerFSM _fsm;

    /// <summary>
    /// Show chance on a 1..9999 roll scale: the row's prob value times 100.
    /// </summary>
    private int m_ShowProb;
    
    void Start()
    {
        _fsm = GetComponent<PlayMakerFSM>();
        _soundControl = GameObject.Find("soundControl").GetComponent<System_Sound>();
        _effectControl = GameObject.Find("effectControl").GetComponent<effectControl>();
        _main_top = GameObject.Find("main_top").GetComponent<Menu_Top>();

        if (BugType == 0)
        {
            if (msystem.SettingLoad("ladybug_small_using") == "0")
            {
                Destroy(gameObject);
            }
        }
        else
        {
            if (msystem.SettingLoad("ladybug_big_using") == "0")
            {
                Destroy(gameObject);
            }
        }

        bug_active = false;
        // Loads the row before the first FSM event, so delay_time is already set when the FSM
        // moves on.
        SetLadyBugData();

        _fsm.Fsm.Event("next");
    }

    void SetLadyBugData()
    {

        // The id depends on the bug type and the badge in equip slot 1, so the row can change
        // between appearances. This is why SetPos reloads it each time.
        BugID = Equip_Skill.GetBugID(BugType, Memory.Instance.user_Equip_slot_1_badge);

        // Takes the first matching row, so BugID must exist in db_ladybug_list.
        getBugDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_ladybug_list", "id", BugID)[0];


        _fsm.Fsm.Variables.GetFsmFloat("delay_time").Value = getBugDB["delay_time"].ToSingle();
        // A prob of "30" gives 3000, which SetPos compares against a roll of 1..9999.
        m_ShowProb = getBugDB["prob"].ToInt() * 100;

        SkelBug.GetComponent<Renderer>().sortingLayerName = "PopUp0-1";
        SkelBug.GetComponent<Renderer>().sortingOrder = 100;
        SkelBug.skeletonDataAsset = Memory.Instance.Asset_SekData_Ladybug;
        SkelBug.initialSkinName = getBugDB["sprite"];
        SkelBug.Reset();

        string current_shader_name = SkelBug.GetComponent<Renderer>().material.shader.name;
        // Any shader whose name lacks "Spine/Skeleton" is replaced by that shader. The result is
        // set on the atlas asset's first material, which is shared by everything that uses that
        // atlas.
        if (!current_shader_name.Contains("Spine/Skeleton") || string.IsNullOrEmpty(current_shader_name))
        {
            current_shader_name = "Spine/Skeleton";
        }

        SkelBug.skeletonDataAsset.atlasAsset.materials[0].shader = Shader.Find(current_shader_name);

        PlaySkelAnimeDefault();
    }

    private void PlaySkelAnimeDefault()
    {
        SkelBug.loop = true;
        SkelBug.AnimationName = "default";
    }

    private void PlaySkelAnimeDie()
    {
        SkelBug.loop = false;
        SkelBug.AnimationName = "die";
    }

    private double CheckCoolTime()
    {
        // Reads slot 10 + BugType, the same id that Touched sends to the server. Element 2 is
        // parsed as the finish time.
        string[] coolDatas = msystem.LoadCoolTime(10 + BugType);

        finishTime = System.DateTime.Parse(coolDatas[2]);
        cTime = finishTime - System.DateTime.Now;
        // Positive while cooling down, negative once the finish time has passed.
        return cTime.TotalSeconds;
    }

    private void ShowSpider()
    {
        // Spawns the show effect one unit nearer on z, at the bug's x and y.
        Instantiate(Fx_Show, new Vector3(transform.position.x, transform.position.y, transform.position.z - 1f), Quaternion.identity);
       
        Fx_Show.GetComponent<Renderer>().sortingLayerName = "PopUp0-1";
        Fx_Show.GetComponent<Renderer>().sortingOrder = 100;
    }

    private void HideSpider()
    {
        _fsm.Fsm.Event("hide");
    }


    private void SetPos()
    {
        SetLadyBugData();

        // Showing needs both a finished cooldown and a passed roll. Integer Random.Range excludes
        // 10000, so the roll is 1..9999; with m_ShowProb 3000, only rolls 1..2999 show the bug.
        if (CheckCoolTime() < 0)
        {   
            if (UnityEngine.Random.Range(1, 10000) < m_ShowProb)
            {
                bug_active = true;
                GetPos();
            }
            else
            {
                bug_active = false;
                // "back" returns the FSM without showing the bug. bug_active stays false, so
                // touches do nothing.
                _fsm.Fsm.Event("back");
            }
        }
        else
        {
            bug_active = false;
            _fsm.Fsm.Event("back");
        }
    }

    private void GetPos()
    {
        // The start point lies in x -300..300 and y -380..420. GetMovePos then picks a separate
        // target inside the same box.
        GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmFloat("pos_x").Value = UnityEngine.Random.Range(-300f, 300f);
        GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmFloat("pos_y").Value = UnityEngine.Random.Range(-380f, 420f);

        GetMovePos();

        _fsm.Fsm.Event("next");
    }

    private void GetMovePos()
    {
        float _posX = UnityEngine.Random.Range(-300f, 300f);
        float _posY = UnityEngine.Random.Range(-380f, 420f);
                
        Vector3 movePos = new Vector3(_posX, _posY, transform.localPosition.z);
      
        GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmVector3("pos_f").Value = movePos;
    }

    private void SetMovePos()
    {
      GetMovePos();

        // Only a non-zero BugType can leave. Random.Range(1, 100) yields 1..99, so 49 of 99 values
        // send the bug to (0, 650) and fire "hide"; otherwise it moves to the new target.
        if (UnityEngine.Random.Range(1, 100) < 50 && BugType == 1)
        {
            MoveOutPos();
            _fsm.Fsm.Event("hide");
        }
        else
        {
            _fsm.Fsm.Event("next");
        }
    }

    private void MoveOutPos()
    {
        Vector3 movePos = new Vector3(0, 650, transform.localPosition.z);

        GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmVector3("pos_f").Value = movePos;
    }

    public void Touched()
    {
        // Clearing the flag before the request means a second tap while waiting for the reply
        // sends nothing.
        if (bug_active)
        {
            bug_active = false;

            // Plays sound 17 for type 0 and 18 for type 1.
            _soundControl.PlaySE_ID(17 + BugType);

            // The kill animation starts at once. Currency and cooldown change only in the reply
            // callbacks.
            _fsm.Fsm.Event("kill");

            string serverUrl = string.Empty;
            Dictionary<string, string> key_val = new Dictionary<string, string>();

            if (BugType == 0)
            {
                serverUrl = Memory.Instance.serverUrl + "/ajax_GainMoneyForCoolTime.aspx";
                key_val.Add("user_key", Memory.Instance.userkey);
                key_val.Add("uuid", Memory.Instance.uuid);
                key_val.Add("id", "10"); /* 10 : 베이비레이디버그 coolTimeList임 */
                key_val.Add("item_id", "1");
                key_val.Add("gain_money", getBugDB["coin"]);
                key_val.Add("endtime", getBugDB["cooltime"]);

                UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<GainMoneyForCoolTimeResult>(serverUrl, key_val,
                    (result) =>
                    {
                        SaveCoinCompleteCoin(result);
                    },
                    (result, message) =>
                    {
                        Fail_SaveCoin(result, message);
                    });
            }
            else
            {                
                serverUrl = Memory.Instance.serverUrl + "/ajax_GainStarForCoolTime.aspx";
                key_val.Add("user_key", Memory.Instance.userkey);
                key_val.Add("uuid", Memory.Instance.uuid);
                key_val.Add("id", "11"); /* 11 : 베이비페어리버그 coolTimeList임 */
                key_val.Add("item_id", "1");
                key_val.Add("endtime", getBugDB["cooltime"]);

                // Uses the same scale as the show roll: a star_prob of 20 gives 2000, so rolls
                // 1..1999 ask for stars and zero money, and the rest ask for coins and zero stars.
                if (UnityEngine.Random.Range(1, 10000) < getBugDB["star_prob"].ToInt() * 100)
                {
                    get_coin_type = 1;
                    key_val.Add("gain_money", "0");
                    key_val.Add("gain_star", getBugDB["star"]);
                }
                else
                {
                    get_coin_type = 0;
                    key_val.Add("gain_money", getBugDB["coin"]);
                    key_val.Add("gain_star", "0");
                }

                UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<GainStarForCoolTimeResult>(serverUrl, key_val,
                    (result) =>
                    {
                        SaveCoinCompleteStar(result);
                    },
                    (result, message) =>
                    {
                        Fail_SaveCoin(result, message);
                    });

            }

            
        }
    }

    /// <summary>
    /// Covers both a transport failure and a non-zero result. It alerts and hides the bug, credits
    /// nothing and saves no cooldown.
    /// </summary>
    private void Fail_SaveCoin(int result, string msg)
    {

        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);

        HideSpider();
    }
   
    private void SaveCoinCompleteCoin(GainMoneyForCoolTimeResult result)
    {
        // A result of 0 means success. Index 1 of the user data is money, as GetUserDataResult in
        // the skin list writes it.
        if (result.result == 0)
        {
            msystem.ChangeUserData(1, result.gain_money, true);

            // Stores the server's end time in this slot, so CheckCoolTime keeps the bug from
            // showing until then.
            msystem.SaveCoolTimeFromServer(result.id, result.endtime.ToString(), result.endtime.ToString(), result.item_id.ToString());

            _soundControl.PlaySE_ID(16);
            _effectControl.Fx_Money(new Vector3(transform.position.x, transform.position.y, 95f), 0);

            _main_top.ShowUserInfoTypeCoinValue(result.gain_money);

            HideSpider();
        }
        else
        {
            Fail_SaveCoin(0, "error");
        }
    }

    private void SaveCoinCompleteStar(GainStarForCoolTimeResult result)
    {
        if (result.result == 0)
        {

            // Both amounts are credited. One was requested as 0, so normally only one of them
            // changes.
            msystem.ChangeUserData(1, result.gain_money, true);
            msystem.ChangeUserData(2, result.gain_star, true);

            msystem.SaveCoolTimeFromServer(result.id, result.endtime.ToString(), result.endtime.ToString(), result.item_id.ToString());

            _soundControl.PlaySE_ID(16);
            // get_coin_type picks the coin or star effect, matching the roll made in Touched.
            _effectControl.Fx_Money(new Vector3(transform.position.x, transform.position.y, 95f), get_coin_type);

            _main_top.ShowUserInfoTypeCoinValue(result.gain_money);
            _main_top.ShowUserInfoTypeStarValue(result.gain_star);

            HideSpider();
        }
        else
        {
            Fail_SaveCoin(0, "error");
        }
    }
}
