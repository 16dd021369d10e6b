/*
 * Wraps two ad SDKs behind one lazily created singleton that persists across scenes: Unity Ads
 * rewarded video through the cross-platform client, and a Tapjoy offer wall and movie placement.
 * Initialize reads per-platform switches from msystem and does its work only on its first call.
 * Tapjoy start-up resolves placement IDs and connects, and only once the connection succeeds does
 * it register placement event handlers and create both placements. The two Show methods park a
 * caller callback in one shared field that the request handlers later answer with true or false,
 * and ad outcomes are reported back by looking up scene objects by name.
 */
using UnityEngine;
using SA.CrossPlatform.Advertisement;
using SA.Foundation.Templates;
using SA.Android;
using SA.Android.App;

public class ADsManager : MonoBehaviour
{
  /// <summary>
  /// Set by HandleVideoComplete for the movie placement, then read and cleared by
  /// HandlePlacementContentDismiss, which shows the reward notice only when it is true.
  /// </summary>
  private static bool IsVideoComplete = false;
  private static ADsManager instance = null;
  private bool IsInitialize = false;
  /// <summary>
  /// These defaults stay in use only on platforms other than iOS and Android, because
  /// Initialize_Tapjoy replaces both IDs from settings on those two.
  /// </summary>
  private string Placement_ID_offer = "OfferWall";
  private string Placement_ID_movie = "rewardedVideo";
  private System.Action<string> action_ADID;
  /// <summary>
  /// Single shared callback slot: each Show call overwrites it, and the request, failure and
  /// video-error handlers invoke it, so it must be set before any placement request completes.
  /// </summary>
  private System.Action<bool> Action_return;
  private bool Enable_TapJoy = false;

  /// <summary>
  /// Static Unity Ads client that stays null until AD_Init_UnityADS runs, which is why
  /// UnityAds_IsReady and ShowRewardedAd check it first.
  /// </summary>
  private static UM_iAdsClient Client = null;

public static ADsManager Instance
  {
    get
    {
      // Unity's bool conversion on the object treats a destroyed instance as missing, so a new
      // host GameObject is made, and DontDestroyOnLoad keeps it across scene loads.
      if(!instance)
      {
        GameObject obj = new GameObject("ADsManager");
        obj.AddComponent<ADsManager>();
        instance = obj.GetComponent<ADsManager>();
        DontDestroyOnLoad(obj);
      }

      return instance;
    }
  }

  public void Initialize()
  {
    // The flag is set even when the settings enable neither SDK, so later calls never re-read
    // them.
    if(IsInitialize)
      return;

    if(Application.platform == RuntimePlatform.Android)
    {
      // Only the exact string "1" enables the SDK, and any other value leaves Unity Ads off for
      // this platform.
      if(msystem.GetUnityAdsDB("unity_ads_use_android") == "1")
      {
        AD_Init_UnityADS();
      }
    }
    else if(Application.platform == RuntimePlatform.IPhonePlayer)
    {
      if(msystem.GetUnityAdsDB("unity_ads_use_ios") == "1")
      {
        AD_Init_UnityADS();
      }
    }

    // Tapjoy is started on any platform when this setting is "1", but Initialize_Tapjoy only sets
    // placement IDs on iOS and Android.
    if(msystem.SettingLoad("tapjoy_view") == "1")
    {
      Initialize_Tapjoy();
    }

    IsInitialize = true;
  }

  public void Get_AdvertisingID(System.Action<string> action)
  {
    action_ADID = action;

    switch(Application.platform)
    {
      case RuntimePlatform.Android:
      case RuntimePlatform.IPhonePlayer:
        // The result is forwarded only when an ID came back, so on failure the caller's action is
        // never called, while other platforms get null at once.
        Application.RequestAdvertisingIdentifierAsync(
            delegate (string advertisingId, bool trackingEnabled, string error)
            {
              Debug.Log("advertisingId " + advertisingId + " " + trackingEnabled + " " + error);
              if(advertisingId != null)
                action_ADID(advertisingId);
            }
        );
        break;
      default:
        action_ADID(null);
        Debug.Log("This platform is not avaliable ADID/IDFA");
        break;
    }
  }

  #region UnityADS
  private void AD_Init_UnityADS()
  {
    string GameId = string.Empty;

    if(Application.platform == RuntimePlatform.IPhonePlayer)
    {
      GameId = msystem.GetUnityAdsDB("unity_ads_id_ios");
    }
    else if(Application.platform == RuntimePlatform.Android)
    {
      GameId = msystem.GetUnityAdsDB("unity_ads_id_android");
    }

    // The client is stored before its initialization result arrives, and that result is only
    // logged, so callers learn readiness through UnityAds_IsReady.
    Client = UM_AdvertisementService.GetClient(UM_AdPlatform.UnityAds);
    Client.Initialize(delegate(SA_Result result) {
      if(result.IsSucceeded) {
        Debug.Log("Advertesment platfrom is ready to be used.");
      } else {
        Debug.Log("Failed to init " + result.Error.FullMessage);
      }
    });
  }

  public bool UnityAds_IsReady()
  {
    if(Client == null)
      return false;
    bool IsRewadededReady = Client.RewardedAds.IsReady;

    if(IsRewadededReady)
      return true;
    else
      return false;
  }

  public void ShowRewardedAd()
  {
    if(Client != null)
    {
      string trackingPlacement = "rewardedVideo";
        // The ad is loaded first and shown only on a successful load. A failed load calls no
        // result, so UnityAdsResult does not run.
        Client.RewardedAds.Load(trackingPlacement, delegate(SA_Result result) {
          if(result.IsSucceeded) {
            Client.RewardedAds.Show(UnityAdsResult);
          }
        });
    }
  }

  /// <summary>
  /// Routes the outcome back to the scene. Only Completed grants the reward through
  /// Garden_DorongInfo, while Skipped and Failed close the loading indicator and the info window.
  /// Each branch expects those named objects to be present in the scene.
  /// </summary>
  private void UnityAdsResult(UM_RewardedAdsResult result) {
    switch (result) {
      case UM_RewardedAdsResult.Completed:
      {
        Debug.Log("The ad was successfully shown.");
        GameObject.Find("GardenDorongInfo(Clone)").GetComponent<Garden_DorongInfo>().GetUnityAdsReward();
        break;
      }
      case UM_RewardedAdsResult.Skipped:
        Debug.Log("The ad was skipped before reaching the end.");
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("GardenDorongInfo(Clone)").GetComponent<Garden_DorongInfo>().CloseWin();
        break;
      case UM_RewardedAdsResult.Failed:
        Debug.LogError("The ad failed to be shown.");
        GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();
        GameObject.Find("GardenDorongInfo(Clone)").GetComponent<Garden_DorongInfo>().CloseWin();
        break;
    }
  }
  #endregion

  #region TapJoy
  private void Check_Tapjoy_Permission()
  {
    // Starts the permission path: the check result goes to Result_Check_Permission, which either
    // starts Tapjoy or asks the user.
    AndroidNative_Manager.Instance.Check_Permission("android.permission.READ_PHONE_STATE", Result_Check_Permission);
  }

  public void Result_Check_Permission(bool IsGranted, AndroidNative_Manager.PERMISSION_RESULT IsSelected)
  {
    Debug.Log("===== Check permission Tapjoy 1 ======");
    if(IsGranted)
    {
      //이미 허가된 상태
      Initialize_Tapjoy();
    } else
    {
      //미 허가 상태
      if(IsSelected == AndroidNative_Manager.PERMISSION_RESULT.DontAskAgain)
      {
        // A permanent refusal ends the flow silently, with Tapjoy left unstarted.
        return;
      } else
      {
        // The yes/no prompt is given this GameObject and the name of Request_Permission as a
        // string, so that method name and this string must stay in step.
        GameObject.Find("mainControl").GetComponent<Main_Control>().Alert_Obj(msystem.TextLoad(593), msystem.TextLoad(3), this.gameObject, (int)Main_Control.ALERT_MODE.YES_NO, "Request_Permission");
      }
    }
  }

  public void Request_Permission()
  {
    Debug.Log("===== Check permission Tapjoy 2 ======");
    // The outcome of the system request arrives in Result_Request_Permission.
    AndroidNative_Manager.Instance.Request_Permission(Result_Request_Permission, "android.permission.READ_PHONE_STATE");
  }

  public void Result_Request_Permission(AndroidNative_Manager.PERMISSION_RESULT result)
  {
    // Only Success starts Tapjoy. Denied and DontAskAgain show different OK-only notices and leave
    // it unstarted, and any other result does nothing.
    if(result == AndroidNative_Manager.PERMISSION_RESULT.Success)
    {
      Debug.Log("===== Check permission Tapjoy 3 ======");
      Initialize_Tapjoy();
    } else if(result == AndroidNative_Manager.PERMISSION_RESULT.Denied)
    {
      //거절
      GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(595), msystem.TextLoad(3), (int)Main_Control.ALERT_MODE.OK, "");
    } else if(result == AndroidNative_Manager.PERMISSION_RESULT.DontAskAgain)
    {
      //그냥 정지
      GameObject.Find("mainControl").GetComponent<Main_Control>().Alert(msystem.TextLoad(597), msystem.TextLoad(3), (int)Main_Control.ALERT_MODE.OK, "");
    }
  }

  private void Initialize_Tapjoy()
  {
    switch(Application.platform)
    {
      case RuntimePlatform.IPhonePlayer:
        // A release_state of "0" selects the test offer-wall ID and turns on SDK debug logging,
        // while any other value selects the live ID.
        if(msystem.SettingDevLoad("release_state") == "0")
        {
          Placement_ID_offer = msystem.SettingLoad("tapjoy_test_offerwall_ios");
          TapjoyUnity.Tapjoy.SetDebugEnabled(true);
        }else
        {
          Placement_ID_offer = msystem.SettingLoad("tapjoy_offerwall_ios");
          TapjoyUnity.Tapjoy.SetDebugEnabled(false);
        }

        Placement_ID_movie = msystem.SettingLoad("tapjoy_movie_ios");
        break;
      case RuntimePlatform.Android:

        if(msystem.SettingDevLoad("release_state") == "0")
        {
          Placement_ID_offer = msystem.SettingLoad("tapjoy_test_offerwall_android");
          TapjoyUnity.Tapjoy.SetDebugEnabled(true);
        }else
        {
          Placement_ID_offer = msystem.SettingLoad("tapjoy_offerwall_android");
          TapjoyUnity.Tapjoy.SetDebugEnabled(false);
        }

        Placement_ID_movie = msystem.SettingLoad("tapjoy_movie_android");
        break;
    }

    // When already connected, the connect handlers are not added again and the success path runs
    // directly, setting the user and creating any missing placements.
    if(TapjoyUnity.Tapjoy.IsConnected)
    {
      Debug.Log("Tapjoy is Already connected.");
      Tapjoy_OnConnectSuccess();
      return;
    }

    string SDK_KEY = string.Empty;

        SDK_KEY = "YOUR_TAPJOY_SDK_KEY";

    // The handlers are attached before Connect so the result is caught, and the success handler
    // finishes the set-up.
    TapjoyUnity.Tapjoy.OnConnectSuccess += Tapjoy_OnConnectSuccess;
    TapjoyUnity.Tapjoy.OnConnectFailure += Tapjoy_OnConnectFailure;
    TapjoyUnity.Tapjoy.Connect(SDK_KEY);
  }

  public void SetUser()
  {
    Debug.Log("ADsManager : Memory.Instance.userid : " + Memory.Instance.svkey);
    // The user ID comes from Memory.Instance.userkey, so Memory must hold it before the connection
    // succeeds.
    TapjoyUnity.Tapjoy.SetUserID(Memory.Instance.userkey);
  }

  public void Tapjoy_OnConnectFailure()
  {
    Debug.Log("Tapjoy Connect Failure");
  }

  public void Tapjoy_OnConnectSuccess()
  {
    // The user is set first, and OnEnable is then called by hand only while the offer placement is
    // missing, so a repeat success does not subscribe the placement handlers a second time.
    SetUser();
    // The placements are set up once connected (OnEnable comes before the connection).
    if(placement_offer == null)
      OnEnable();
    Debug.Log("Tapjoy Connect Success");
  }

  /// <summary>
  /// Unity calls this when the component is enabled, which for a freshly added component happens
  /// before Tapjoy connects, so the guard skips everything at that point. Once connected, it
  /// subscribes each placement event and creates each placement only if it does not exist yet.
  /// </summary>
  private void OnEnable()
  {
    if(TapjoyUnity.Tapjoy.IsConnected)
    {
      TapjoyUnity.TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
      TapjoyUnity.TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
      TapjoyUnity.TJPlacement.OnContentReady += HandlePlacementContentReady;
      TapjoyUnity.TJPlacement.OnContentShow += HandlePlacementContentShow;
      TapjoyUnity.TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
      TapjoyUnity.TJPlacement.OnVideoStart += HandleVideoStart;
      TapjoyUnity.TJPlacement.OnVideoError += HandleVideoError;
      TapjoyUnity.TJPlacement.OnVideoComplete += HandleVideoComplete;
      TapjoyUnity.TJPlacement.OnRewardRequest += TJPlacement_OnRewardRequest;

      if(placement_offer == null)
        placement_offer = TapjoyUnity.TJPlacement.CreatePlacement(Placement_ID_offer);
      if(placement_movie == null)
        placement_movie = TapjoyUnity.TJPlacement.CreatePlacement(Placement_ID_movie);
    }
  }

  /// <summary>
  /// Mirrors the subscriptions made in OnEnable so that a later OnEnable does not stack them.
  /// </summary>
  private void OnDisable()
  {
    if(TapjoyUnity.Tapjoy.IsConnected)
    {
      TapjoyUnity.TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
      TapjoyUnity.TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
      TapjoyUnity.TJPlacement.OnContentReady -= HandlePlacementContentReady;
      TapjoyUnity.TJPlacement.OnContentShow -= HandlePlacementContentShow;
      TapjoyUnity.TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
      TapjoyUnity.TJPlacement.OnVideoStart -= HandleVideoStart;
      TapjoyUnity.TJPlacement.OnVideoError -= HandleVideoError;
      TapjoyUnity.TJPlacement.OnVideoComplete -= HandleVideoComplete;
      TapjoyUnity.TJPlacement.OnRewardRequest -= TJPlacement_OnRewardRequest;
    }
  }

  private TapjoyUnity.TJPlacement placement_offer;
  private TapjoyUnity.TJPlacement placement_movie;

  public void Show_OfferWall(System.Action<bool> action)
  {
    Action_return = action;

    // Before Tapjoy connects the placement is null, so the request is skipped and the callback is
    // never called.
    if(placement_offer != null)
      placement_offer.RequestContent();
  }

  public void Show_TapJoy_Movie(System.Action<bool> action)
  {
    Action_return = action;

    // Every branch below requests content, and the availability and readiness checks only choose
    // which message is logged. Showing happens later, in HandlePlacementRequestSuccess.
    if(placement_movie != null)
    {
      if(placement_movie.IsContentAvailable())
      {
        if(placement_movie.IsContentReady())
        {
          placement_movie.RequestContent();
        }
        else
        {
          Debug.Log("Direct play video not ready to show.");
          placement_movie.RequestContent();
        }
      }
      else
      {
        Debug.Log("No direct play video to show.");
        placement_movie.RequestContent();
      }
    }
  }

  public void HandlePlacementRequestSuccess(TapjoyUnity.TJPlacement placement)
  {
    Debug.Log("HandlePlacementRequestSuccess");
    Debug.Log("placement_offer : " + placement.GetName());

    // Show the content
    placement.ShowContent();

    // Reports true as soon as the content is shown, before it is watched, because completion is
    // tracked separately through IsVideoComplete.
    Action_return(true);
  }

  public void HandlePlacementRequestFailure(TapjoyUnity.TJPlacement placement, string error)
  {
    Debug.Log("HandlePlacementRequestFailure");

    Action_return(false);
  }

  public void TJPlacement_OnRewardRequest(TapjoyUnity.TJPlacement placement, TapjoyUnity.TJActionRequest request, string itemId, int quantity)
  {
    Debug.Log("TJPlacement_OnRewardRequest");

    Debug.Log("placement.name : " + placement.GetName());
    Debug.Log("request.requestID : " + request.requestID);
    Debug.Log("request.token : " + request.token);
    Debug.Log("itemId : " + itemId);
    Debug.Log("quantity : " + quantity);

    // Unsubscribes itself after the first reward request, so later reward requests go unhandled
    // until OnEnable subscribes it again.
    TapjoyUnity.TJPlacement.OnRewardRequest -= TJPlacement_OnRewardRequest;
  }

  public void HandlePlacementContentReady(TapjoyUnity.TJPlacement placement)
  {
    Debug.Log("HandlePlacementContentReady");
  }

  public void HandlePlacementContentShow(TapjoyUnity.TJPlacement placement)
  {
    Debug.Log("HandlePlacementContentShow");
  }

  public void HandlePlacementContentDismiss(TapjoyUnity.TJPlacement placement)
  {
    Debug.Log("HandlePlacementContentDismiss");
    // Resume your app here
    if(IsVideoComplete)
    {
      // Shows the reward notice once per completed movie, then clears the flag so a later dismiss
      // without a finished video shows nothing.
      GameObject.Find("mainControl").GetComponent<Main_Control>().Notifi(msystem.TextLoad(272), 0.0f);
      IsVideoComplete = false;
    }
  }

  public void HandleVideoStart(TapjoyUnity.TJPlacement placement)
  {
    Debug.Log("HandleVideoStarted for placement " + placement.GetName());
    // Clears any earlier completion so that only a video that runs to its end sets the flag.
    IsVideoComplete = false;
  }

  public void HandleVideoError (TapjoyUnity.TJPlacement placement, string message)
  {
    Debug.Log("HandleVideoError for placement " + placement.GetName() + "with message: " + message);

    // Only errors on the movie placement reach the caller, matched by placement name against the
    // resolved movie ID.
    if(placement.GetName() == this.Placement_ID_movie)
    {
      Action_return(false);
    }
  }

  public void HandleVideoComplete(TapjoyUnity.TJPlacement placement)
  {
    Debug.Log("HandleVideoComplete for placement " + placement.GetName());

    // The loading indicator closes for any placement's completed video, but the flag only marks
    // movie completions.
    GameObject.Find("mainControl").GetComponent<Main_Control>().CloseLoading();

    if(placement.GetName() == this.Placement_ID_movie)
    {
      IsVideoComplete = true;
    }
  }
  #endregion

}
