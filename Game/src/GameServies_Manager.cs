using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Google Play Games (Android) / Game Center (iPhone) sign-in, achievements and leaderboards.
/// SIGN-IN STAND-IN: the services are not here; sign-in answers for one local identity, the
/// setting GAME_GS_USER (environment, default "local-player"); achievements and scores are kept, and the
/// services' views list them on the console.
/// </summary>
public class GameServies_Manager
{
	//============================================================================
	// Declare
	//============================================================================
	public const int TYPE_GOOGLE_PLAY = 3;
	public const int TYPE_GAME_CENTER = 4;
	public const int TYPE_FAILED = 99;

	static GameServies_Manager instance;

	public static GameServies_Manager Instance
	{
		get
		{
			if (instance == null)
				instance = new GameServies_Manager();
			return instance;
		}
	}

	bool is_initialize;

	public HashSet<string> UnlockedAchievements = new HashSet<string>();
	public Dictionary<string, int> LeaderBoardScores = new Dictionary<string, int>();

	//============================================================================
	// Sign-in
	//============================================================================
	public void Initialize(Action<bool> result)
	{
		is_initialize = true;
		result(true);
	}

	/// <summary>
	/// Success: type 3 with "token" (Android) or type 4 with "id" and the Game Center signature
	/// fields (iPhone). Failure: type 99 with "code" and "message".
	/// </summary>
	public void OAuth_Start(Action<int, Dictionary<string, string>> result)
	{
		string user = Environment.GetEnvironmentVariable("GAME_GS_USER");
		if (user == null)
			user = "local-player";

		Dictionary<string, string> dic = new Dictionary<string, string>();
		if (user == string.Empty)
		{
			dic.Add("code", "4");
			dic.Add("message", "SIGN_IN_REQUIRED");
			result(TYPE_FAILED, dic);
			return;
		}

		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			string salt = Convert.ToBase64String(Encoding.UTF8.GetBytes(Guid.NewGuid().ToString("N").Substring(0, 8)));
			string time_stamp = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString();
			dic.Add("id", user);
			dic.Add("apple_public_key_url", "https://localhost/gamecenter/public-key.cer");
			dic.Add("apple_signature", Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + salt + ":" + time_stamp)));
			dic.Add("apple_salt", salt);
			dic.Add("apple_time_stamp", time_stamp);
			result(TYPE_GAME_CENTER, dic);
		}
		else
		{
			dic.Add("token", user);
			result(TYPE_GOOGLE_PLAY, dic);
		}
	}

	//============================================================================
	// Achievements and leaderboards
	//============================================================================
	public void Achivement_Unlock(string achievement_id)
	{
		UnlockedAchievements.Add(achievement_id);
	}

	public void LeaderBoard_Regist(string board_id, int score, Action<bool> result)
	{
		int best;
		if (!LeaderBoardScores.TryGetValue(board_id, out best) || score > best)
			LeaderBoardScores[board_id] = score;
		if (result != null)
			result(true);
	}

	// The services' own views, listed on the console: the unlocked achievements, the best score of each board;
	// false while the services are not set up.
	public bool Open_Achievement()
	{
		if (is_initialize)
			Debug.Log("Achievements: " + string.Join(", ", UnlockedAchievements.OrderBy(a => a)));
		return is_initialize;
	}

	public bool Open_Leaderboard()
	{
		if (is_initialize)
			Debug.Log("Leaderboards: " + string.Join(", ", LeaderBoardScores.OrderBy(b => b.Key).Select(b => b.Key + " " + b.Value)));
		return is_initialize;
	}
}
