/*
 * Runs a mission in five kill-count phases held in phase and destroyedBot. Start finds the intro
 * camera path, spawns the player and wingmen, plays StartEvent in cinema mode, then re-enables
 * input, sets rewards, starts the stage, queues timed dialogs and spawns the first prefab wave. In
 * phases 0 to 2, DestroyObj counts any destroyed non-team-0 object. Every third kill spawns the
 * next prefab wave, then the squad. Phases 3 and 4 count only walkers. The first walker there
 * swaps the player into a new mech through StartWalkerModeEvent, the third starts the squad walker
 * phase, and the third walker of phase 4 ends the mission.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class stage14 : BaseStage
{
	#region MISSION LOGIC CODE
	private int destroyedBot = 0;
	
	private int phase;

	private CameraPathBezierAnimator cameraPath1;
	private CameraPathBezierAnimator cameraPath2;
	private CameraPathBezierAnimator startCameraPath;
	
	public PrefabSpawner prefabSpawner1;
	public PrefabSpawner prefabSpawner2;
	public PrefabSpawner prefabSpawner3;

	private IEnumerator Start()
	{
		base.Start();
		
		phase = 0;
		
		// StartEventCameraPath must exist in the scene. Find returns null otherwise, and the
		// GetComponent call then throws before the intro can play.
		GameObject cameraPathObj3 = GameObject.Find("StartEventCameraPath");
		startCameraPath = cameraPathObj3.GetComponent<CameraPathBezierAnimator>();

		yield return null;

		AudioController.PlayMusic("preBGM");
		
		IsCinemaMode = true;

		// The player and wingmen are spawned before the intro so they are already placed while the
		// camera path plays.
		SpawnPlayerAtSpawnPoint(true);
		List<GameObject> wingmanSet = new List<GameObject>();
		SpawnWingmanAtSpawnPoint(ref wingmanSet, true);

		// Start waits here for the whole intro, about 11 seconds of yields, before control returns
		// to the player.
		yield return StartCoroutine("StartEvent");

		IsCinemaMode = false;

		FadeScreen.FadeTo(1f, 0f, 3f);
		
		SetCamera(mainCamera);

		MwUtil.AllMechEntityInputEnable(true, true);

		AudioController.StopMusic(1f);
		
		yield return new WaitForSeconds(1f);
		AudioController.PlayMusic("mainBGM");

		// Start!
		IsCinemaMode = false;
		ActiveGameUI(true);

		rewardFastClearTime = 218f;
		rewardBestDestroyCount = 21;
		rewardGoldBase = 140f;
		rewardGoldExp = 70f;

		StartStage();

		// Both calls fire one second in. The second dialog follows five seconds later, which
		// matches the first dialog's eight-second display time only partly, so timing changes here
		// affect overlap.
		Invoke("ShowMissionList", 1f);
		Invoke("ShowMissionDialog", 1f);
		Invoke("ShowMissionDialog2", 6f);

		List<GameObject> spawnObjList = new List<GameObject>();

		// The first wave spawns after StartStage. Kills of these objects drive phase 0.
		prefabSpawner1.Spawn(gameObject, ref spawnObjList);
	}
	
	private IEnumerator StartEvent()
	{
		ActiveGameUI(false);
		
		MwUtil.AllMechEntityInputEnable(false, true);
		FadeScreen.FadeTo(1f, 0f, 1f);
		
		startCameraPath.Play();
		SetCamera(pathCamera);
		
		yield return new WaitForSeconds(2f);
		InGameCaption.Instance.ShowText(Localization.instance.Get("MISSION14_CAPTION"), 5f);
		
		yield return new WaitForSeconds(6f);
		FadeScreen.FadeOut(1f);
		
		// The three-second hold after the fade-out keeps the path running until the screen is dark
		// and Start's own fade-in begins.
		yield return new WaitForSeconds(3f);

		startCameraPath.Stop();
	}

	private IEnumerator OnEscapeEnter()
	{
		// Waits one frame before reporting success.
		yield return null;

		MissionSuccess();
	}

	private void ShowMissionDialog()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION14_DIALOG1"), 8f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}

	private void ShowMissionDialog2()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION14_DIALOG2"), 2.5f, InGameDialog.PORTRAIT_TYPE.WINGMAN);
	}

	private void ShowMissionDialog3()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION14_DIALOG3"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	
	private void ShowMissionList()
	{
		UIMissionManager.Instance.AddItem(1, Localization.instance.Get("MISSION14_OBJECTIVE1"), 1, false);
		UIMissionManager.Instance.Show();
	}
	
	private void AddNewMission()
	{
		UIMissionManager.Instance.AddItem(2, Localization.instance.Get("MISSION14_OBJECTIVE2"), 1, false);
	}
	
	private void EraseMission()
	{
		UIMissionManager.Instance.EraseItem(2);
	}
	
	private void HideMissionList()
	{
		UIMissionManager.Instance.Hide();
	}

	private void ShowMissionListAgain()
	{
		UIMissionManager.Instance.Show();
	}
	
	private void ClearMissionList()
	{
		UIMissionManager.Instance.Clear();
	}

	private void SquadSpawnDialog()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION14_DIALOG5"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}

	private void Update()
	{
		base.Update();
	}

	private IEnumerator StartWalkerModeEvent()
	{
		// Immortality covers the player for the dialog and fade, so it cannot die while the mech
		// swap is pending.
		if(ControlPlayer != null)
		{
			MwHealth health = ControlPlayer.GetComponent<MwHealth>();
			health.isImmortal = true;
		}

		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION14_DIALOG4"), 5f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
		yield return new WaitForSeconds(5.5f);

		FadeScreen.FadeOut(1f);
		yield return new WaitForSeconds(1.3f);

		// The old player object is destroyed before the replacement is spawned. Moving
		// PlayerSpawner to NewSpawnPoint first makes the replacement appear there. Both objects
		// must exist, since Find returns null otherwise.
		Destroy(ControlPlayer);

		GameObject.Find("PlayerSpawner").transform.position = GameObject.Find("NewSpawnPoint").transform.position;

		SpawnPlayerAtSpawnPoint(false);

		IsCinemaMode = false;

		// Half a second passes before the new mech is told to turn on.
		yield return new WaitForSeconds(0.5f);

		ControlPlayer.SendMessage("OnTurnOnMechInGame", 0.1f, SendMessageOptions.DontRequireReceiver);
		
		FadeScreen.FadeIn(1f);

		// Whatever ControlPlayer now refers to has immortality cleared, ending the protection set
		// at the start.
		if(ControlPlayer != null)
		{
			MwHealth health = ControlPlayer.GetComponent<MwHealth>();
			health.isImmortal = false;
		}
		
	}

	protected override void DestroyObj(GameObject obj, MwEntityInfo info)
	{
		// Objects whose info reports team 0 are ignored. A null info still counts.
		if(info && info.team == 0) return;
		
		switch(phase)
		{
		case 0:
			// No name filter here, so any qualifying destroyed object counts. The third advances
			// the phase after spawning wave two.
			destroyedBot += 1;

			if(destroyedBot == 3)
			{
				destroyedBot = 0;
				List<GameObject> spawnObjList = new List<GameObject>();
				prefabSpawner2.Spawn(gameObject, ref spawnObjList);
				phase++;
			}
			break;
		case 1:
			destroyedBot += 1;
			
			if(destroyedBot == 3)
			{
				destroyedBot = 0;
				List<GameObject> spawnObjList2 = new List<GameObject>();
				prefabSpawner3.Spawn(gameObject, ref spawnObjList2);
				phase++;
			}
			break;
		case 2:
			// 스쿼드
			destroyedBot += 1;
			
			// The third kill in phase 2 spawns the squad, sends each member OnTurnOnMechInGame,
			// then moves to phase 3.
			if(destroyedBot == 3)
			{
				destroyedBot = 0;
				List<GameObject> squadObjList;
				SpawnSquadAtSpawnPoint("SquadSpawner", out squadObjList);

				foreach(GameObject squadObj in squadObjList)
				{
					squadObj.SendMessage("OnTurnOnMechInGame", 1);
				}

				phase++;
			}
			break;
		case 3:
			if(obj.name.Contains("walker"))
			{
				destroyedBot += 1;

				// The first walker kill in phase 3 starts the mech swap, but only if the player
				// still exists with health above zero. Otherwise the swap is skipped and counting
				// goes on.
				if(destroyedBot == 1)
				{
					GameObject playerObj = ControlPlayer;
					if(playerObj != null)
					{
						MwHealth health = playerObj.GetComponent<MwHealth>();
						if(health != null && health.curHealth > 0)
						{
							StartCoroutine("StartWalkerModeEvent");
						}
					}
				}
				// 워커
				if(destroyedBot == 3)
				{
					// These fields are set before the squad coroutine is started by name, so they
					// are in place when it begins.
					curSquadSpawnerName = "SquadSpawner2";
					squadInvokeFunctionName = "SquadSpawnDialog";
					addSquadSpawnMissionString = Localization.instance.Get("MISSION14_OBJECTIVE2");
					StartCoroutine("SquadSpawnWalkerInGamePhase");
					destroyedBot = 0;
					phase++;
				}
			}
			break;
		case 4:
			if(obj.name.Contains("walker"))
			{
				destroyedBot += 1;
				// The counter isn't reset in this phase, so a fourth or later walker passes 3 and
				// MissionSuccess is not called again.
				if(destroyedBot == 3)
				{
					MissionSuccess();
				}
			}
			break;
		}

		
	}

	private IEnumerator DestroyPatrolBotEvent()
	{
		yield return new WaitForSeconds(4f);
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION14_DIALOG3"), 2f, InGameDialog.PORTRAIT_TYPE.WINGMAN);

		yield return new WaitForSeconds(4f);
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION14_DIALOG4"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}

	#endregion
}
