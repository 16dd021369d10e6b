// Stand-in for Stan's Assets Ultimate Mobile advertisement: a rewarded ad is always watched to the end.
using System;
using System.Collections.Generic;
using UnityEngine;
using SA.Foundation.Templates;

namespace SA.CrossPlatform.Advertisement
{
	public enum UM_AdPlatform { Google, UnityAds }

	public enum UM_RewardedAdsResult { Completed, Skipped, Failed }

	public interface UM_iRewardedAds
	{
		bool IsReady { get; }
		void Load(string placementId, Action<SA_Result> callback);
		void Show(Action<UM_RewardedAdsResult> callback);
	}

	public interface UM_iAdsClient
	{
		void Initialize(Action<SA_Result> callback);
		UM_iRewardedAds RewardedAds { get; }
	}

	public static class UM_AdvertisementService
	{
		static Dictionary<UM_AdPlatform, UM_iAdsClient> clients = new Dictionary<UM_AdPlatform, UM_iAdsClient>();

		public static UM_iAdsClient GetClient(UM_AdPlatform platform)
		{
			UM_iAdsClient client;
			if (!clients.TryGetValue(platform, out client))
			{
				client = new UM_LocalAdsClient(platform);
				clients[platform] = client;
			}
			return client;
		}
	}

	internal class UM_LocalAdsClient : UM_iAdsClient
	{
		UM_AdPlatform platform;
		UM_LocalRewardedAds rewarded;

		public UM_LocalAdsClient(UM_AdPlatform platform)
		{
			this.platform = platform;
			rewarded = new UM_LocalRewardedAds(platform);
		}

		public UM_iRewardedAds RewardedAds { get { return rewarded; } }

		// The ad network starts and fetches its rewarded ad.
		public void Initialize(Action<SA_Result> callback)
		{
			Debug.Log("[Ads] " + platform + " initialized");
			rewarded.loaded = true;
			if (callback != null) callback(new SA_Result());
		}
	}

	internal class UM_LocalRewardedAds : UM_iRewardedAds
	{
		UM_AdPlatform platform;
		internal bool loaded;

		public UM_LocalRewardedAds(UM_AdPlatform platform) { this.platform = platform; }

		public bool IsReady { get { return loaded; } }

		public void Load(string placementId, Action<SA_Result> callback)
		{
			loaded = true;
			Debug.Log("[Ads] " + platform + " rewarded ad loaded: " + placementId);
			if (callback != null) callback(new SA_Result());
		}

		// The ad plays to the end; a new one is fetched after.
		public void Show(Action<UM_RewardedAdsResult> callback)
		{
			// Nothing plays, unlike the real service, which shows the ad's video: the result comes
			// at once, Completed after any Load or Initialize, else Failed, and Skipped is never
			// given.
			UM_RewardedAdsResult result = loaded ? UM_RewardedAdsResult.Completed : UM_RewardedAdsResult.Failed;
			Debug.Log("[Ads] " + platform + " rewarded ad shown: " + result);
			if (callback != null) callback(result);
		}
	}
}
