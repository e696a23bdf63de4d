/*
 * Connects the game to Google Play Games services for sign-in, achievements and leaderboards
 * through a single persistent component. The first read of Instance creates a hidden GameObject
 * carrying the component. Its Awake subscribes to the authentication events, starts authentication
 * and fills the table that maps game keys to service IDs. The success and failure handlers set
 * IsAuthenticated and the cloud flag in CommonData. Every public report or UI call checks
 * IsAuthenticated first.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using Prime31;

[AddComponentMenu("")]
public class SocialManager : MonoBehaviour
{
	#region CLASS Singleton
	/// <summary>
	/// Created lazily by the Instance getter; checkLock guards the creation.
	/// </summary>
	protected static SocialManager instance = null;
	protected static object checkLock = new object();

	public static SocialManager Instance
	{
		get
		{
			// Instance required for the first time, we look for it
			if (instance == null)
			{
				// To ensure that only one instance of Singleton is created
				lock (checkLock)
				{
					if(instance == null)
					{
						// Adding the component in the GameObject constructor runs Awake at once,
						// so authentication has already started before instance is assigned.
						GameObject singleton = new GameObject ("__SocialManager", typeof (SocialManager));
						instance = singleton.GetComponent<SocialManager> ();
						// Keeps the object, and its event subscriptions, alive across scene loads.
						DontDestroyOnLoad (singleton);
					}
				}
			}

			return instance;
		}
	}
	#endregion

	/// <summary>
	/// Filled only in the authentication success handler; ReportProgress reads it only after
	/// checking IsAuthenticated.
	/// </summary>
	private List<GPGAchievementMetadata> mListGPGSAchievements;
	/// <summary>
	/// One table serves both achievement keys and leaderboard keys, mapping the game's names to
	/// service IDs.
	/// </summary>
	private Dictionary<string, string> mDicGPGSIDs = new Dictionary<string, string>();
	
	public bool IsAuthenticated
	{
		get;
		private set;
	}

	private SocialManager()
	{
	}

	/// <summary>
	/// Init subscribes to the events and starts authentication; InitGPGSIDs then fills the ID
	/// table, which the report methods need before they can match any key.
	/// </summary>
	private void Awake()
	{
		Init();
		InitGPGSIDs();
	}

	private void Start()
	{

	}

	private void Init()
	{
		IsAuthenticated = false;

		// listen to all the Google Play Game Services events
		GPGManager.authenticationSucceededEvent += GPGSAuthenticationSucceeded;
		GPGManager.authenticationFailedEvent += GPGSAuthenticationFailed;

		// kick off the authentication process
		PlayGameServices.authenticate();
	}

	private void ProcessAuthentication(bool success)
	{
		IsAuthenticated = success;
	}


	/// <summary>
	/// Marks the player as signed in, then caches all achievement metadata for ReportProgress to
	/// search.
	/// </summary>
	private void GPGSAuthenticationSucceeded(string msg )
	{
		IsAuthenticated = true;

		mListGPGSAchievements = PlayGameServices.getAllAchievementMetadata();
		CommonData.Instance.IsCloudAvailable = true;
	}
	private void GPGSAuthenticationFailed( string msg )
	{
		IsAuthenticated = false;
		CommonData.Instance.IsCloudAvailable = false;
	}

	/// <summary>
	/// Returns true only when signed in, when the key is mapped and when a cached metadata entry
	/// with that service ID has a nonzero state; that entry is then unlocked. Any other case
	/// returns false.
	/// </summary>
	public bool ReportProgress(string achievementID, double progress)
	{
		if (!IsAuthenticated)
			return false;

		bool result = false;
		if (mDicGPGSIDs.ContainsKey(achievementID))
		{
			string gpgsID = mDicGPGSIDs[achievementID];

			foreach (var curAchievementMeta in mListGPGSAchievements)
			{
				if (curAchievementMeta.achievementId == gpgsID &&
					curAchievementMeta.state != 0)
				{
					PlayGameServices.unlockAchievement(gpgsID, true);
					return true;
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Submits the score under the mapped leaderboard ID with an empty string as the third
	/// argument, returning true; unmapped keys or a signed-out state return false.
	/// </summary>
	public bool ReportScore(Int64 score, string leaderboardID)
	{
		if (!IsAuthenticated)
			return false;

		bool result = false;
		if (mDicGPGSIDs.ContainsKey(leaderboardID))
		{
			PlayGameServices.submitScore(mDicGPGSIDs[leaderboardID], score, string.Empty);
			return true;
		}

		return result;
	}


	/// <summary>
	/// When signed out, shows a localized notice whose callback does nothing, instead of opening
	/// the service UI.
	/// </summary>
	public void ShowLeaderboardUI()
	{
		if (!IsAuthenticated)
		{
			string msg = "MSG_GAME_SERVICES_ARE_DISABLED";
			UIMessageBox.Show("NOTICE", Localization.instance.Get(msg), "OK", (bool response) => { });

			return;
		}

		PlayGameServices.showLeaderboards();
	}

	public void ShowAchievementsUI()
	{
		if (!IsAuthenticated)
		{
			string msg = "MSG_GAME_SERVICES_ARE_DISABLED";
			UIMessageBox.Show("NOTICE", Localization.instance.Get(msg), "OK", (bool response) => { });

			return;
		}
		PlayGameServices.showAchievements();
	}


	/// <summary>
	/// The indexer assigns rather than adds, so a repeated key replaces the earlier mapping instead
	/// of throwing.
	/// </summary>
	private void InitGPGSIDs()
	{
		mDicGPGSIDs["MW3_COMRADESHIP"] = "YOUR_GPGS_ID_COMRADESHIP";
		mDicGPGSIDs["MW3_NAR_ESC"] = "YOUR_GPGS_ID_NAR_ESC";
		mDicGPGSIDs["MW3_DIR_RESEARCH"] = "YOUR_GPGS_ID_DIR_RESEARCH";
		mDicGPGSIDs["MW3_SCROOGE"] = "YOUR_GPGS_ID_SCROOGE";
		mDicGPGSIDs["MW3_BUY_MC"] = "YOUR_GPGS_ID_BUY_MC";
		mDicGPGSIDs["MW3_PERFECT_PILOT"] = "YOUR_GPGS_ID_PERFECT_PILOT";
		mDicGPGSIDs["MW3_T800"] = "YOUR_GPGS_ID_T800";
		mDicGPGSIDs["MW3_T1000"] = "YOUR_GPGS_ID_T1000";
		mDicGPGSIDs["MW3_TX"] = "YOUR_GPGS_ID_TX";

		mDicGPGSIDs["MW3_S1C"] = "YOUR_GPGS_ID_S1C";
		mDicGPGSIDs["MW3_S2C"] = "YOUR_GPGS_ID_S2C";
		mDicGPGSIDs["MW3_S3C"] = "YOUR_GPGS_ID_S3C";
		mDicGPGSIDs["MW3_S4C"] = "YOUR_GPGS_ID_S4C";
		mDicGPGSIDs["MW3_S5C"] = "YOUR_GPGS_ID_S5C";
		mDicGPGSIDs["MW3_S6C"] = "YOUR_GPGS_ID_S6C";
		mDicGPGSIDs["MW3_S7C"] = "YOUR_GPGS_ID_S7C";
		mDicGPGSIDs["MW3_S8C"] = "YOUR_GPGS_ID_S8C";
		mDicGPGSIDs["MW3_S9C"] = "YOUR_GPGS_ID_S9C";
		mDicGPGSIDs["MW3_S10C"] = "YOUR_GPGS_ID_S10C";
		mDicGPGSIDs["MW3_S11C"] = "YOUR_GPGS_ID_S11C";
		mDicGPGSIDs["MW3_S12C"] = "YOUR_GPGS_ID_S12C";
		mDicGPGSIDs["MW3_S13C"] = "YOUR_GPGS_ID_S13C";
		mDicGPGSIDs["MW3_S14C"] = "YOUR_GPGS_ID_S14C";
		mDicGPGSIDs["MW3_S15C"] = "YOUR_GPGS_ID_S15C";
		mDicGPGSIDs["MW3_S16C"] = "YOUR_GPGS_ID_S16C";
		mDicGPGSIDs["MW3_S17C"] = "YOUR_GPGS_ID_S17C";
		mDicGPGSIDs["MW3_S18C"] = "YOUR_GPGS_ID_S18C";
		mDicGPGSIDs["MW3_S19C"] = "YOUR_GPGS_ID_S19C";
		mDicGPGSIDs["MW3_S20C"] = "YOUR_GPGS_ID_S20C";
		mDicGPGSIDs["MW3_S21C"] = "YOUR_GPGS_ID_S21C";
		mDicGPGSIDs["MW3_S22C"] = "YOUR_GPGS_ID_S22C";
		mDicGPGSIDs["MW3_S23C"] = "YOUR_GPGS_ID_S23C";

		mDicGPGSIDs["MW3_CA_E"] = "YOUR_GPGS_ID_CA_E";
		mDicGPGSIDs["MW3_CA_N"] = "YOUR_GPGS_ID_CA_N";
		mDicGPGSIDs["MW3_CA_H"] = "YOUR_GPGS_ID_CA_H";

		mDicGPGSIDs["MW3_INFINITY1_SCORE"] = "YOUR_GPGS_ID_INFINITY1_SCORE";
		mDicGPGSIDs["MW3_INFINITY2_SCORE"] = "YOUR_GPGS_ID_INFINITY2_SCORE";
		mDicGPGSIDs["MW3_INFINITY3_SCORE"] = "YOUR_GPGS_ID_INFINITY3_SCORE";
	}

}
