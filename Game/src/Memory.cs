/*
 * Holds the game's shared session state in one instance, created when the type is initialized and
 * reached through Memory.Instance, since the constructor is private. It stores user profile
 * strings, loaded data tables, audio clips, asset bundle references, volume and menu settings, and
 * the current popup of each UI layer that Main_Control writes. Because it is a plain class rather
 * than a component, its data lives on across scene loads. The static LoadAsset helpers pull a
 * prefab component or an audio clip out of an asset bundle, and Shader_Resetting rebinds tk2d
 * material shaders after such a load.
 */
using UnityEngine;
using System;
using Spine.Unity;
using Spine;
using System.Collections.Generic;

public class Memory  {
	
	public List<bool> LoadBadgeInventory;
	public double WateringTime = 0;
	public int WaterGetCount = 0;
	public Dictionary<int , Dictionary<string,string>> DailyRewardResult;
	public int DDayCount = 0;
	public int DRewardRecv = 0;
	public int DRewardVersion = 0;
	
	public int friendcount = 0;
	public int friendMax = 0;
	
	public int MainBGM_Play_ID;
	public int MainBGM_Chanel;
	public int MainBGM_Prev;
	
	public float VolumeBGM;
	public float VolumeSE;
	public float VolumeVOICE;
	
	
	public bool VoicePlayState = false;
	public List<string> VoiceDotCount;
	/// <summary>
	/// These two are created empty, while VoiceStory01, VoiceStory and VoiceTutorial stay null
	/// until assigned.
	/// </summary>
	public Dictionary<string,AudioClip> VoiceHarvest = new Dictionary<string, AudioClip>();
	public Dictionary<string,AudioClip> VoiceDot = new Dictionary<string, AudioClip>();
	public Dictionary<string,AudioClip> VoiceStory01;
	public Dictionary<string,AudioClip> VoiceStory;
	public Dictionary<string,AudioClip> VoiceTutorial;
	
	
	public string user_pw = string.Empty; 
	public string user_nick = string.Empty; 
	public string user_avataid = string.Empty; 
	public string user_illustid = string.Empty; 
	public string user_comment = string.Empty; 
	public string user_cntmandrake = string.Empty; 
	public string user_cntillust = string.Empty; 
	public string LoadUserData;
	
	public DataSlotList LoadBookDataNormal = null;
	public DataSlotList LoadBookDataRare = null;
	public DataSlotList LoadShopItem = null; 
	public DataSlotList LoadTutoData = null; 
	public string LoadIllustData;
	public string LoadMandrake3; 
	public string LoadTamhumData; 
	public DataSlotList MaterialData = null; 
	/// <summary>
	/// Both arrays are fixed at 51 entries, indexes 0 to 50, with every element null until filled.
	/// </summary>
	public string[] LoadCoolTime = new string[51];
	public string[] LoadFlowerData = new string[51];

	public List<bool> LoadCollectionReward;
	
	public List<bool> SNSResultNormal;
	public List<bool> SNSResultRare;
	public List<bool> SNSResultMix;
	
	public bool TownLowQuality = false;
	
	
	public Dictionary<string , tk2dSpriteCollectionData> Asset_mand_fx_col = new Dictionary<string, tk2dSpriteCollectionData>();
	
	public tk2dSpriteCollectionData Asset_icon_mand_asset_col = null;
	public tk2dSpriteCollectionData Asset_icon_mix_asset_col = null;
	/// <summary>
	/// The named asset is cast to GameObject, so it must be a prefab; a non-GameObject asset throws
	/// InvalidCastException, and T is then read as a component of that prefab.
	/// </summary>
	public static T LoadAsset<T> (AssetBundle bundle, string name) {
		if( bundle == null ) {
			Debug.Log ("LoadAsset Failed : bundle is null");
		}
		
		GameObject obj = (GameObject)bundle.LoadAsset (name);
		if( obj == null ) {
			Debug.Log ("LoadAsset Failed : " + name);
		}
		
		
		
		//Shader restore from blank.
		//cause of this problem is no reference to AssetBundle
		if (typeof(T) == typeof(tk2dSpriteCollectionData))
		{
			Debug.Log("Type is SpriteCollection. Do material reset.");
			tk2dSpriteCollectionData col = obj.GetComponent<tk2dSpriteCollectionData>();
			Shader_Resetting(col);
		}
		
		if (typeof(T) == typeof(tk2dSpriteAnimation))
		{
			tk2dSpriteAnimation theAnimation = obj.GetComponent<tk2dSpriteAnimation>();
			
			// Every frame of every clip passes its sprite collection to Shader_Resetting, so a
			// collection shared by many frames is reset once per frame.
			if (theAnimation.clips.Length > 0)
			{
				for (int i = 0; i < theAnimation.clips.Length; ++i)
				{
					for (int j = 0; j < theAnimation.clips[i].frames.Length; ++j)
					{
						Shader_Resetting(theAnimation.clips[i].frames[j].spriteCollection);
					}
				}
			}
		}
		
		return obj.GetComponent <T>();
	}
	
	
	/// <summary>
	/// Non-generic overload, chosen when no type argument is given; it loads by name and type, and
	/// returns null after logging when the clip is missing.
	/// </summary>
	public static AudioClip LoadAsset (AssetBundle bundle, string name) {
		AudioClip obj = (AudioClip)bundle.LoadAsset (name, typeof(AudioClip));
		
		if( obj == null ) {
			Debug.Log ("LoadAsset Failed : " + name);
		}
		return obj;
	}	
	
	
	public AssetBundle get_AssetBundle_MandIcon = null;
	public AssetBundle get_AssetBundle_MixIcon = null;
	public AssetBundle get_AssetBundle_IconIllust = null;
	public AssetBundle get_AssetBundle_IconPotInfo = null;
	public AssetBundle get_AssetBundle_IconMix = null;
	public List<AssetBundle> get_AssetBundle_VoiceDot = new List<AssetBundle>();		
	
	public tk2dSpriteCollectionData Asset_icon_mand_group_col = null;

	
	public AssetBundle get_AssetBundle_HouseBG = null;
	public AssetBundle get_AssetBundle_HouseBlock = null;
	public AssetBundle get_AssetBundle_Ladybug = null;
	
	public SkeletonDataAsset Asset_SekData_Ladybug = null;
	
	public AssetBundle get_AssetBundle_VoiceDetail = null;
	public AssetBundle get_AssetBundle_MandrakeDetail = null;
	
	public AssetBundle get_AssetBundle_StoryBG = null;
	public AssetBundle get_AssetBundle_StoryMand = null;
	public AssetBundle get_AssetBundle_StoryVoice = null;
	
	public AssetBundle get_AssetBundle_TamhumBG = null;
	
	public AssetBundle get_AssetBundle_AniGroup_1;
	public AssetBundle get_AssetBundle_AniGroup_2;
	public AssetBundle get_AssetBundle_AniGroup_3;
	public AssetBundle get_AssetBundle_AniGroup_4;
	public AssetBundle get_AssetBundle_AniGroup_5;
	
	/// <summary>
	/// Animation bundles are keyed by string so they can be looked up by name.
	/// </summary>
	public Dictionary<string , AssetBundle> get_AniAssetBundle = new Dictionary<string, AssetBundle>();
	public Dictionary<string , AssetBundle> get_AniAssetBundleMix = new Dictionary<string, AssetBundle>();
	
	public AssetBundle get_AssetBundle_TutoVoice_1;
	public AssetBundle get_AssetBundle_TutoVoice_2;
	public AssetBundle get_AssetBundle_TutoVoice_3;

	
	public List<AssetBundle> get_AssetBundle_Tamhum;
	
	public tk2dSpriteCollectionData Asset_garden_bg_col = null;
	public tk2dSpriteCollectionData Asset_garden_table_col = null;
	
	public int Account;
	public int SeverTimeHour = 0;
	
	
	public AssetBundle SnsBackgroundImageAsset;
	public string EncryptedLastTimeOfRewardingTwitterPost;
	
	
	public int Tutorail_step = 0;
	public int Push_ID = 0;
	
	/// <summary>
	/// Compile-time constant string key.
	/// </summary>
	public const string LOCAL_FRIENDDATA_KEY = "LFDFL";
	/// <summary>
	/// These defaults are the literal text "null", not a null reference, so string.IsNullOrEmpty on
	/// them returns false.
	/// </summary>
	public string AssetBundlesFolder = "null";
	public string AssetBundlesUpdateList = "null";
	public string AssetBundlesVoiceList = "null";
	
	public string serverUrl = "null";

	public string serverUrl_Resource_Localizing = "null";
	public string serverUrl_Resource_Global = "null";

	public string CryptOcode = "CRYPT_CODE_PLACEHOLDER";
	public string Check_Version = "000";
	public string toScene = "start";
	public string fromScene = "start";
	public string userkey = string.Empty;	
	public string uuid = string.Empty;
	public string userid = string.Empty;
	public string svkey = "000000000000";
	public string ShareMedia_Filter = string.Empty;
	public string ADID = string.Empty;
	
	// 2016.01.26
	public string user_Equip_slot_1_badge = string.Empty;
	public string user_Equip_slot_2_emoti = string.Empty;
	public string user_Equip_slot_3_pet = string.Empty;

	
	public bool BackButton = false;
	/// <summary>
	/// Each layer field holds the latest popup that Main_Control created for it; a new popup
	/// overwrites the reference without destroying the old window.
	/// </summary>
	public GameObject UI_Layer_1;
	public GameObject UI_Layer_2;
	public GameObject UI_Layer_3;
	public int SetMandrakeCountTemp;
	public int SetIllustCountTemp;
	public List<string> NLDBL;
	public float ScrollValue_SeedList = 0;
	
	public int WateringPotSlotID = 140;
	public int[] pot_id = new int[] {0, 5, 6, 7, 8, 9, 12};
	public string garden_bg_id = "0";
	public string garden_table_id = "0";
	/// <summary>
	/// Main_Control.Update shows queued new-find notices only while this equals "menu1".
	/// </summary>
	public string SetMenu = "menu1";
	/// <summary>
	/// The parameterless DateTime constructor gives DateTime.MinValue until a real time is
	/// assigned.
	/// </summary>
	public DateTime DRestTime = new DateTime();
	
	// 2016.04.06
	public bool ReviewMode = false;
	public int ReviewGroupLimit=20;
	
	public List<Dictionary<string,string>> TreasureMandrakeList;
	public bool ResetTreasureMandrake = false;
	public Texture TreasuerEventBanner;
	
	
	
	
	private Memory () {	}
	
	/// <summary>
	/// A static readonly initializer runs once per application domain, so Instance always returns
	/// this same object.
	/// </summary>
	private static readonly Memory instance = new Memory ();
	
	public static Memory Instance {
		get {
			return instance;
		}
	}
	
	/// <summary>
	/// Each material's shader is looked up again by name through Shader.Find, so it binds to a
	/// shader present in the running player.
	/// </summary>
	private static void Shader_Resetting(tk2dSpriteCollectionData obj)
	{
		//shader restore from blank.
		//cause of this problem is no reference to AssetBundle
		if (obj.materials.Length > 0)
		{
			// If a collection has a materials array, each element is handled and the single
			// material field is skipped.
			for (int i = 0; i < obj.materials.Length; ++i)
			{
				string shadername = obj.materials[i].shader.name.Trim();
				// An error-shader name or an empty name is replaced with tk2d/BlendVertexColor
				// before the lookup, for example a blank name becomes that tk2d shader.
				if (shadername.Contains("Hidden/InternalErrorShader") || string.IsNullOrEmpty(shadername))
				{
					shadername = "tk2d/BlendVertexColor";
				}
				obj.materials[i].shader = Shader.Find(shadername);
			}
		}
		else if (obj.material != null)
		{
			string shadername = obj.material.shader.name.Trim();
			if (shadername.Contains("Hidden/InternalErrorShader") || string.IsNullOrEmpty(shadername))
			{
				shadername = "tk2d/BlendVertexColor";
			}
			obj.material.shader = Shader.Find(shadername);
		}
	}
}
