// Stand-in for Google Play Games (GooglePlayGames): a local sign-in service behind UnityEngine.Social that keeps achievements and best scores.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace U3DMarketPlay { internal static class Marker { } } // exists for the game's `using U3DMarketPlay`

namespace GooglePlayGames
{
	/// <summary>The device's player: signs in locally.</summary>
	public class PlayGamesLocalUser : ILocalUser
	{
		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			Debug.Log("PlayGames: player signed in");
			if (callback != null) callback(true);
		}
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		public static bool DebugLogEnabled;
		/// <summary>Host-readable: progress per achievement id, best score per leaderboard, how often each UI was shown.</summary>
		public static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
		public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		public static int achievementsShown, leaderboardShown;

		static PlayGamesPlatform()
		{
			Engine.Resetting += () => { achievements.Clear(); scores.Clear(); achievementsShown = leaderboardShown = 0; DebugLogEnabled = false; };
		}

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
		public ILocalUser localUser { get { return user; } }

		/// <summary>Makes a new platform (player not signed in) Social's active one.</summary>
		public static PlayGamesPlatform Activate()
		{
			var p = new PlayGamesPlatform();
			Social.Active = p;
			return p;
		}

		public void ReportProgress(string id, double progress, Action<bool> callback)
		{
			double old;
			achievements[id] = achievements.TryGetValue(id, out old) ? Math.Max(old, progress) : progress;
			Debug.Log("PlayGames: achievement " + id + " " + progress);
			if (callback != null) callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			long old;
			scores[board] = scores.TryGetValue(board, out old) ? Math.Max(old, score) : score;
			Debug.Log("PlayGames: score " + score + " on " + board);
			if (callback != null) callback(true);
		}

		public void ShowAchievementsUI()
		{
			achievementsShown++;
			Debug.Log("PlayGames: achievements [" + string.Join(", ", achievements.Select(kv => kv.Key + "=" + kv.Value)) + "]");
		}

		public void ShowLeaderboardUI()
		{
			leaderboardShown++;
			Debug.Log("PlayGames: leaderboards [" + string.Join(", ", scores.Select(kv => kv.Key + "=" + kv.Value)) + "]");
		}
	}
}
