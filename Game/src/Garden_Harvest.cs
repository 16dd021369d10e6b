/*
 * Harvests one garden flower by building a request for the server and applying its reply.
 * GetMandrake starts a harvest only while the wait effect created in Start is hidden, so that
 * effect also serves as a busy flag. HarvestFlower reads the stored flower and pot records, then
 * rolls the next mandrake, its rarity, its growth time and a possible id-0 replacement, and posts
 * all of it. SaveServerComplete stores the replanted flower, credits the harvest and updates the
 * UI, while Fail_Connect shows an alert. Both of them re-enable touching, reload the flower and
 * hide the wait effect again.
 */
using UnityEngine;
using System.Collections.Generic;
using OwlDataAssetComponent;
using Syderex.CodeExtensions;

public class Garden_Harvest : MonoBehaviour
{
	private int FlowerID;
	/// <summary>
	/// Cool-time record of the parent pot, read in GetMandrake. Index 2 is parsed as a date, index
	/// 3 keys the seed data used by GetNextMandrakeID, and index 4 equal to "1" selects the first
	/// weed check.
	/// </summary>
	private string[] PotItemID;
	private GameObject waitFX;
	private Vector3 waitFxPos;
	/// <summary>
	/// Voice name chosen in HarvestFlower and played in SaveServerComplete. It holds "null" when
	/// the harvested id is "0", and it keeps its previous value if the rare flag is neither "0" nor
	/// "1".
	/// </summary>
	private string HarvestMandrakeVoice;

    private sceneControl _sceneControl;
    private Main_Control _mainControl;
    private System_Sound _soundControl;
    private Menu_Top _main_top;
    private effectControl _effectControl;

    // Use this for initialization
    private void Start()
	{
        _sceneControl = GameObject.Find("sceneControl").GetComponent<sceneControl>();
        _mainControl = GameObject.Find("mainControl").GetComponent<Main_Control>();
        _soundControl = GameObject.Find("soundControl").gameObject.GetComponent<System_Sound>();
        _main_top = GameObject.Find("main_top").GetComponent<Menu_Top>();
        _effectControl = GameObject.Find("effectControl").GetComponent<effectControl>();
        
        // The wait effect is created once, parented to this flower and hidden. GetMandrake must
        // not run before Start, because it reads waitFX.
        waitFX = Instantiate(_sceneControl.obj_FlowerWaitFx, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
		waitFX.transform.parent = transform;
		waitFX.transform.localPosition = new Vector3(0f, 100f, -6f);
		waitFX.SetActive(false);
	}
	
	public void GetMandrake(int Flower_id)
	{
		// A visible wait effect means a request is still in flight, so repeated taps are ignored
		// until a handler hides it.
		if (!waitFX.activeSelf)
		{
			FlowerID = Flower_id;
			// The pot's cool-time record is fetched through the parent Garden_Pot's index into
			// Memory.Instance.pot_id, so this object must sit directly under a pot.
			PotItemID = msystem.LoadCoolTime(Memory.Instance.pot_id[transform.parent.GetComponent<Garden_Pot>().Pot_id]);
			_soundControl.PlaySE_ID(8);
			waitFxPos = transform.position;
			waitFxPos.y += 100f;
			waitFxPos.z -= 5f;
			
			waitFX.SetActive(true);

			// Hands this flower to the effect's PlayMaker state machine through its FlowerObj
			// variable.
			waitFX.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmGameObject("FlowerObj").Value = gameObject;

			HarvestFlower();
		}
	}
	
	private int GetNextMandrakeID()
	{
		// Only row 0 of the seed data is read. That row must carry mid_1..mid_3 and
		// mid_prob_1..mid_prob_3, or the indexer throws.
		Dictionary<int, Dictionary<string, string>> PickMandrakeInfo = msystem.LoadSeedDataTypeDictionaryAllLows(PotItemID[3]);
		string[] Pickon_result_id = new string[3];
		int[] Pickon_result_per = new int[3];
		for (int i = 0; i < 3; i++)
		{
			Pickon_result_id[i] = PickMandrakeInfo[0][string.Format("mid_{0}", i + 1)];
			Pickon_result_per[i] = PickMandrakeInfo[0][string.Format("mid_prob_{0}", i + 1)].ToInt();
		}
		// The three candidate ids and their mid_prob values go to ProbCalc2, and the pick from
		// GetNext is parsed back to an int.
		ProbCalc2 PickonCalc = new ProbCalc2(Pickon_result_id, Pickon_result_per);
		string result = PickonCalc.GetNext();
		return result.ToInt();
	}
	
	private int GetRareMandrakeID(int a_normal_ID)
	{
		var PickMandrakeInfo = OwlDataAssetManager.Instance.FindData("db_mand_list_rare", "parent_id", a_normal_ID.ToString());
		// The arrays are sized to every rare row, but only qualifying rows fill their slot. A
		// skipped row leaves null and 0 there: rows A, B (with get "0") and C give ids [A, null,
		// C] and values [pA, 0, pC].
		var Pickon_result_id = new string[PickMandrakeInfo.Count];
		var Pickon_result_per = new int[PickMandrakeInfo.Count];
        int use_count = 0;
		for (var i = 0; i < PickMandrakeInfo.Count; i++)
		{
			if (PickMandrakeInfo[i]["get"] == "1")
			{
				if (PickMandrakeInfo[i]["check_rare_id"] == "0")
				{
					Pickon_result_id[i] = PickMandrakeInfo[i]["id"];
					Pickon_result_per[i] = PickMandrakeInfo[i]["prob"].ToInt();
                    use_count++;
				}
				else if ((msystem.GetMandCount(1, PickMandrakeInfo[i]["check_rare_id"].ToInt())) > 0)
				{
					Pickon_result_id[i] = PickMandrakeInfo[i]["id"];
					Pickon_result_per[i] = PickMandrakeInfo[i]["prob"].ToInt();
                    use_count++;
				}
			}
		}
        if(use_count > 0)
        {
            var PickonCalc = new ProbCalc2(Pickon_result_id, Pickon_result_per);
            var _result = PickonCalc.GetNext();
            return _result.ToInt();

        }
        // A return of 0 means no rare row qualified, and HarvestFlower then falls back to the
        // normal mandrake.
        return 0;
    }
	
	
	private void HarvestFlower() {
	
		// Stored flower record: index 0 is the pod key, index 3 is the mandrake being harvested,
		// and index 4 is its rare flag ("0" normal, "1" rare). An index 3 of "0" sends no table
		// key and no money.
		string[] _flowerinfo = msystem.LoadFlowerTime(FlowerID.ToString());
	
		string Plant_Url = Memory.Instance.serverUrl + "/ajax_Harvest_v3.aspx";
		Dictionary<string, string> Plant_Param = new Dictionary<string, string>();
		Plant_Param.Add("uuid", Memory.Instance.uuid);
		Plant_Param.Add("user_key", Memory.Instance.userkey);
		Plant_Param.Add("pod_key", _flowerinfo[0]);
		Plant_Param.Add("pod_id", FlowerID.ToString());
		Plant_Param.Add("harvest_id", _flowerinfo[3]);
		Plant_Param.Add("harvest_rare", _flowerinfo[4]);
		Plant_Param.Add("harvest_total_count", 1.ToString());

		// 크리스털 만드레이크 통계 매개 변수 
		Plant_Param.Add("mandrake_table_type", _flowerinfo[4]);

		// 만드레이크 조사 음성 
		if (_flowerinfo[3] == "0")
		{
			HarvestMandrakeVoice = "null";
		}
		else if (_flowerinfo[4] == "0")
		{
			HarvestMandrakeVoice = OwlDataAssetManager.Instance.GetDataById("db_mand_list_normal", "voice", _flowerinfo[3]);
		}
		else if (_flowerinfo[4] == "1")
		{
			HarvestMandrakeVoice = OwlDataAssetManager.Instance.GetDataById("db_mand_list_rare", "voice", _flowerinfo[3]);
		}
		  
		if (_flowerinfo[3] == "0")
		{
			// With nothing harvested, both the table key and the money are sent as "0".
			Plant_Param.Add("mandrake_table_key", "0");
			Plant_Param.Add("inc_money", "0");
		}
		else
		{
			Plant_Param.Add("mandrake_table_key", msystem.GetMandrakeTableKey(_flowerinfo[4].ToInt(), _flowerinfo[3].ToInt()));
			// The coin value comes from the harvested mandrake's data row. Equip_Skill adjusts it
			// for the badge in equip slot 1, and the result is sent as inc_money.
			var getMoney = Equip_Skill.GetHarvestCoin(msystem.GetMandrakeData(_flowerinfo[4], _flowerinfo[3])["coin"].ToInt(), Memory.Instance.user_Equip_slot_1_badge);
			Plant_Param.Add("inc_money", getMoney.ToString());
		}
		Plant_Param.Add("inc_heart_exp", "0");
		Plant_Param.Add("max_heart_exp", "100");

		// Rolling the replacement: a normal mandrake is picked from the pot's seed data first, and
		// a rare roll is attempted only if GetMandMasterCheck returns true for it.
		int nextMandrakeID = GetNextMandrakeID();
		var pModandData = new Dictionary<int, Dictionary<string, string>>();
		var pMandMaster = msystem.GetMandMasterCheck(nextMandrakeID);

		// Each path below adds next_rare exactly once. Dictionary.Add throws on a repeated key, so
		// any new branch must not add it a second time.
		if (pMandMaster)
		{
			float rareChance = OwlDataAssetManager.Instance.GetDataById("db_mand_list_normal", "rare_chance", nextMandrakeID.ToString()).ToSingle();
			int result_change = Equip_Skill.GetRareChance(0, rareChance, Memory.Instance.user_Equip_slot_1_badge);
            // Random.Range with ints excludes the upper bound, so _rate runs from 1 to 10000. A
            // result_change of 250 therefore succeeds on 250 of 10000 values, which is 2.5%.
            int _rate = UnityEngine.Random.Range(1, 10001);
			if (_rate <= result_change)
			{
				int rare_madrake_id = GetRareMandrakeID(nextMandrakeID);
				if (rare_madrake_id > 0)
				{
					pModandData = OwlDataAssetManager.Instance.FindData("db_mand_list_rare", "id", rare_madrake_id.ToString());
					Plant_Param.Add("next_rare", 1.ToString());
				}
				else
				{
					pModandData = OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "id", nextMandrakeID.ToString());
					Plant_Param.Add("next_rare", 0.ToString());
				}
			}
			else
			{
				pModandData = OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "id", nextMandrakeID.ToString());
				Plant_Param.Add("next_rare", 0.ToString());
			}
		}
		else
		{
			pModandData = OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "id", nextMandrakeID.ToString());
			Plant_Param.Add("next_rare", 0.ToString());
		}
		// 시간 결정 

		var getMin = msystem.SettingLoad("garden_flower_growtime_min").ToInt();
		// The time value is multiplied by 60, and 1 is added because the int Random.Range excludes
		// its upper bound. A time of 30 gives a range from the min setting up to 1800.
		var getMax = (pModandData[0]["time"].ToInt() * 60) + 1;

        int endTime_scalar_value = UnityEngine.Random.Range(getMin, getMax);

		// 일반 포트이고, 잡초가 활성화인 포트
		if (((System.DateTime.Parse(PotItemID[2]) - System.DateTime.Now).TotalSeconds <= 0) && (PotItemID[4] == "1"))
		{
			if (UnityEngine.Random.Range(0, 10000) < (msystem.SettingLoad("pot_jobcho_timelimit_prob_1").ToInt() * 100))
			{
				// This outcome replaces only the id in row 0 and draws its own growth time from
				// the jabcho min and max settings, with the max made inclusive by the +1. The
				// next_rare value already added stays as it is.
				pModandData[0]["id"] = 0.ToString();
				endTime_scalar_value = UnityEngine.Random.Range(msystem.SettingLoad("pot_jabcho_grow_time_min").ToInt(), msystem.SettingLoad("pot_jabcho_grow_time_max").ToInt() + 1);
			}
		}
		else if (UnityEngine.Random.Range(0, 10000) < (msystem.SettingLoad("pot_jobcho_timelimit_prob_2").ToInt() * 100))
		{
			pModandData[0]["id"] = 0.ToString();
			endTime_scalar_value = UnityEngine.Random.Range(msystem.SettingLoad("pot_jabcho_grow_time_min").ToInt(), msystem.SettingLoad("pot_jabcho_grow_time_max").ToInt() + 1);
		}
		

		Plant_Param.Add("next_id", pModandData[0]["id"]);
		Plant_Param.Add("next_endTime_scalar", endTime_scalar_value.ToString());
		Plant_Param.Add("next_seed_type", 0.ToString());

		// The request carries everything rolled here, and SaveServerComplete or Fail_Connect
		// receives the reply.
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<HarvestResult_v2>(Plant_Url, Plant_Param,
			SaveServerComplete, Fail_Connect);

	}
	
	// 만드레이크를 못받았을 경우
	private void Fail_Connect(int result, string msg)
	{
		_mainControl.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
		// Re-enabling touch, reloading the flower and hiding the wait effect releases the guard in
		// GetMandrake.
		GetComponent<Garden_Flower>().TouchedEnable = true;
		GetComponent<Garden_Flower>().LoadFlower();
		waitFX.SetActive(false);
	}
	
	// 전송을 완료하여 모드렌드레를 받을 경우 
	private void SaveServerComplete(HarvestResult_v2 flowerData)
	{
		// The next flower is saved before is_success is checked, with its end time set to now plus
		// next_endTime_scalar seconds.
		msystem.SaveFlowerTime(flowerData.pod_key.ToString(), flowerData.pod_id.ToString(), System.DateTime.Now.AddSeconds(flowerData.next_endTime_scalar).ToString(), 
			flowerData.next_id, flowerData.next_rare, flowerData.next_seed_type, flowerData.next_endTime_scalar.ToString());
		if (flowerData.is_success)
		{
			// A harvest_id of 0 skips coins, counts and notices, and only spawns
			// obj_FlowerJabchoFx at the same offset as the wait effect.
			if (flowerData.harvest_id > 0)
			{
				// 코인 적립 
				msystem.ChangeUserData(1, flowerData.inc_money, true);
				// 드렌기 정보 저장 
				msystem.SaveMandrakeCount(flowerData.harvest_rare, flowerData.harvest_id, 1);
				// 메인 코인 로딩 

				_main_top.ShowUserInfoTypeCoinValue(flowerData.inc_money);
				// 드레이크 도감이 8종 이상일 경우
				if (msystem.GetAllMandrakeCount() >= 8 && !Load.LoadBool("CheckPoint_GetMandrake_8"))
				{
					Save.SaveBool("CheckPoint_GetMandrake_8", true);
				}

				// Voice, effect and discovery notices appear only while the menu is "menu1"; the
				// coins and counts above are updated in every case.
				if (Memory.Instance.SetMenu == "menu1")
				{
					_soundControl.PlaySE_Mandrake(HarvestMandrakeVoice);
                    var info = msystem.GetMandrakeData(flowerData.harvest_rare.ToString(), flowerData.harvest_id.ToString());
                    _effectControl.Fx_Mandrake(gameObject.transform, info["group"], info["sprite"]);
					// SaveMandrakeCount has already run, so counts include this harvest. A normal
					// mandrake whose count now equals its master_count queues a master notice
					// (info_type 1), and a count of exactly 1 queues a first-find notice
					// (info_type 0). With a master_count of 1, both notices are pushed.
					if (flowerData.harvest_rare == 0 && msystem.GetMandCount(flowerData.harvest_rare, flowerData.harvest_id) == (msystem.GetMandrakeData("0", flowerData.harvest_id.ToString())["master_count"].ToInt()))
					{
                        var masterFindInfo = new Dictionary<string, int>();
                        masterFindInfo.Add("mand_type", flowerData.harvest_rare);
                        masterFindInfo.Add("mand_id", flowerData.harvest_id);
                        masterFindInfo.Add("info_type", 1);
                        _mainControl.CheckNewFind.Push(masterFindInfo);
                    }
					if (msystem.GetMandCount(flowerData.harvest_rare, flowerData.harvest_id) == 1)
					{
                        var firstFindInfo = new Dictionary<string, int>();
                        firstFindInfo.Add("mand_type", flowerData.harvest_rare);
                        firstFindInfo.Add("mand_id", flowerData.harvest_id);
                        firstFindInfo.Add("info_type", 0);
                        _mainControl.CheckNewFind.Push(firstFindInfo);

                        _main_top.ShowUserInfoTypeMandrakeCount(1);
                    }
				}
			}
			else
			{
				waitFxPos = transform.position;
				waitFxPos.y += 100f;
				waitFxPos.z -= 5f;
				Instantiate(_sceneControl.obj_FlowerJabchoFx, waitFxPos, Quaternion.identity);
			}
			GetComponent<Garden_Flower>().TouchedEnable = true;
			GetComponent<Garden_Flower>().LoadFlower();
			waitFX.SetActive(false);
		}
		else
		{
			// A reply with is_success false is handled like a connection failure, after the next
			// flower was already saved above.
			Fail_Connect(0, "error");
		}
	}
	
	// 꽃을 재 동기화  
	private void SyncFlower()
	{
		string url = Memory.Instance.serverUrl + "/ajax_GetFlowerValue.aspx";

		Dictionary<string, string> param = new Dictionary<string, string>();

		param.Add("user_key", Memory.Instance.userkey);
		param.Add("uuid", Memory.Instance.uuid);
		param.Add("pod_key", msystem.LoadFlowerTime(FlowerID.ToString())[0]);
		UnDisposableObjectsManager.m_HttpRequester.Request_For_Structured<GetFlowersResult>(url, param, SyncSuccesFlower, Fail_Connect_Sync);
	}
	  
	/// 동기화 완료시
	private void SyncSuccesFlower(GetFlowersResult result)
	{
		      
		string _plant_key = result.flower.pod_key.ToString();
		string _pod_id = result.flower.podid.ToString();
		int _mandrake_id = result.flower.mandrakeid;
		int _mandrake_rare = result.flower.rare;
		int _seed_type = result.flower.seedtype;
		int _endTime_per_scalar = result.flower.endtime_scalar;
		string _endTime_per_scalar_origin = result.flower.endtime_scalar_origin.ToString();
		int _resttime = result.flower.resttime;
		
		
		// 전달받은 나머지 시간으로 적용 
		System.DateTime _newtime = System.DateTime.Now.AddSeconds(_resttime * -1);
		
		// The start time is set to now minus resttime seconds, and then the record is rewritten
		// with the server's values.
		msystem.ChangeFlowerTime(_plant_key, _pod_id, _newtime.ToString(), _endTime_per_scalar, _mandrake_id, _mandrake_rare, _seed_type, _endTime_per_scalar_origin);
		
		_mainControl.Alert(msystem.TextLoad(105), msystem.TextLoad(3), 0, string.Empty);
		GetComponent<Garden_Flower>().TouchedEnable = true;
		GetComponent<Garden_Flower>().LoadFlower();
		waitFX.SetActive(false);  
	}
	  
	// 동기화 못받았을 경우 
	private void Fail_Connect_Sync(int result, string msg)
	{

	}
	  
}
