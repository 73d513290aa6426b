// Stand-in for the Unity engine (UnityEngine): Social, which hands every call on to the active platform, and the UnityEngine.SocialPlatforms interfaces.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string id, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}
}

namespace UnityEngine
{
	/// <summary>With no active platform the reports fail (callback false) and the UIs show nothing.</summary>
	public static class Social
	{
		public static ISocialPlatform Active { get; set; }
		public static ILocalUser localUser => Active?.localUser;
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (Active != null) Active.ReportProgress(achievementID, progress, callback); else callback?.Invoke(false);
		}
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (Active != null) Active.ReportScore(score, board, callback); else callback?.Invoke(false);
		}
		public static void ShowAchievementsUI() => Active?.ShowAchievementsUI();
		public static void ShowLeaderboardUI() => Active?.ShowLeaderboardUI();
	}
}
