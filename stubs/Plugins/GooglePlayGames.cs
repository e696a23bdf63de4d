// Stand-in for Prime31's Google Play Game Services plug-in: there is no Google account here, so
// sign-in always fails (through authenticationFailedEvent), snapshot loads and saves fail through
// their failed events, and achievements and scores go nowhere; written for this project's build.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GPGAchievementMetadata
	{
		internal GPGAchievementMetadata() { }

		public string achievementId;
		public int state;
	}

	public class GPGSnapshot
	{
		internal GPGSnapshot() { }

		public bool hasDataAvailable;
		public byte[] snapshotData;
	}

	public sealed class GPGSnapshotConflictPolicy
	{
		GPGSnapshotConflictPolicy() { }

		public static readonly GPGSnapshotConflictPolicy MostRecentlyModified = new GPGSnapshotConflictPolicy();
	}

	public static class GPGManager
	{
		const string NotSignedIn = "Google Play Game Services are not available: not signed in.";

#pragma warning disable CS0067 // never raised: sign-in and snapshots never succeed
		public static event Action<string> authenticationSucceededEvent;
		public static event Action<GPGSnapshot> loadSnapshotSucceededEvent;
		public static event Action saveSnapshotSucceededEvent;
#pragma warning restore CS0067
		public static event Action<string> authenticationFailedEvent;
		public static event Action<string> loadSnapshotFailedEvent;
		public static event Action<string> saveSnapshotFailedEvent;

		internal static void AuthenticationFailed() { authenticationFailedEvent?.Invoke(NotSignedIn); }
		internal static void LoadFailed() { loadSnapshotFailedEvent?.Invoke(NotSignedIn); }
		internal static void SaveFailed() { saveSnapshotFailedEvent?.Invoke(NotSignedIn); }
	}

	public static class PlayGameServices
	{
		public static void authenticate()
		{
			Debug.Log("PlayGameServices: sign-in is not available here.");
			GPGManager.AuthenticationFailed();
		}

		/// <summary>
		/// Always false here; the plug-in reports whether a player is signed in.
		/// </summary>
		public static bool isSignedIn() { return false; }

		/// <summary>
		/// Always empty here; the plug-in returns the player's achievement metadata.
		/// </summary>
		public static List<GPGAchievementMetadata> getAllAchievementMetadata() { return new List<GPGAchievementMetadata>(); }

		public static void loadSnapshot(string snapshotName) { GPGManager.LoadFailed(); }

		public static void saveSnapshot(string snapshotName, bool createIfMissing, byte[] data, string description, GPGSnapshotConflictPolicy conflictPolicy)
		{
			GPGManager.SaveFailed();
		}

		/// <summary>
		/// Neither opens anything here; the plug-in shows its achievements and leaderboards
		/// screens.
		/// </summary>
		public static void showAchievements() { }
		public static void showLeaderboards() { }
		public static void submitScore(string leaderboardId, long score, string scoreTag) { }
		public static void unlockAchievement(string achievementId, bool showsCompletionNotification) { }
	}
}
