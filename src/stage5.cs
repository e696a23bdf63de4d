/*
 * Runs mission five as a sequence of waves set off by destructions. Start plays an intro
 * camera-path cutscene with the player and wingmen spawned and then hands control back. It then
 * sets the reward values, calls StartStage, schedules the objective list and dialogs through
 * Invoke, and spawns the first wave from prefabSpawner1. After that, DestroyObj advances phase
 * from 0 to 4. The first three phases count every destroyed object and spawn the next group on the
 * third. The last two count only walkers: the first walker kill swaps the player to a new spawn
 * point through StartWalkerModeEvent, and the final third walker ends the mission.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class stage5 : BaseStage {

    public PrefabSpawner prefabSpawner1;
    public PrefabSpawner prefabSpawner2;
    public PrefabSpawner prefabSpawner3;
    /// <summary>
    /// Destructions counted in the current phase. It is reset to 0 at every phase change, and in
    /// phases 3 and 4 only objects whose name contains "walker" add to it.
    /// </summary>
    private int destroyedBot = 0;
    /// <summary>
    /// Step of the wave sequence that DestroyObj is in, from 0 to 4. It only moves forward, by one
    /// step each time a threshold is reached.
    /// </summary>
    private int phase = 0;
    private CameraPathBezierAnimator cameraPath1;
    private CameraPathBezierAnimator cameraPath2;
    private CameraPathBezierAnimator startCameraPath;

	// Use this for initialization
    private IEnumerator Start()
    {
        base.Start();

        phase = 0;
        //Reference to Camera Paths
        GameObject cameraPathObj3 = GameObject.Find("StartEventCameraPath");
        // GameObject.Find returns null when no active object has this name, so
        // StartEventCameraPath must exist in the scene or this line throws.
        startCameraPath = cameraPathObj3.GetComponent<CameraPathBezierAnimator>();
        yield return null;

        AudioController.PlayMusic("preBGM");
        IsCinemaMode = true;
        SpawnPlayerAtSpawnPoint(true);
        List<GameObject> wingmanSet = new List<GameObject>();
        this.SpawnWingmanAtSpawnPoint(ref wingmanSet, true);

        // Start waits here until StartEvent finishes, about 11 seconds of waits in total (2 + 6 +
        // 3).
        yield return StartCoroutine("StartEvent");
        IsCinemaMode = false;
        FadeScreen.FadeTo(1f, 0f, 3f);    // Fade out
        SetCamera(mainCamera);

        // Input was disabled by StartEvent, so mechs stay still for the whole cutscene and only
        // move from here on.
        MwUtil.AllMechEntityInputEnable(true);
        AudioController.StopMusic(1f);
        yield return new WaitForSeconds(1f);
        AudioController.PlayMusic("mainBGM");
        IsCinemaMode = false;
        ActiveGameUI(true);

        this.rewardFastClearTime = 190f;
        this.rewardBestDestroyCount = 21;

        // StartStage runs after the reward values are set. The Invoke delays below count from
        // here: the list and first dialog appear at 1 second, the second dialog at 4 and the third
        // at 6. Invoke finds methods by name, so renaming them breaks the schedule silently.
        StartStage();
        Invoke("ShowMissionList", 1f);
        Invoke("ShowMissionDialog", 1f);
        Invoke("ShowMissionDialog2", 4f);
        Invoke("ShowMissionDialog3", 6f);

        List<GameObject> spawnObjList = new List<GameObject>();
        // Only the first wave is spawned here. DestroyObj spawns the later ones from
        // prefabSpawner2, prefabSpawner3 and the squad spawner.
        this.prefabSpawner1.Spawn(gameObject, ref spawnObjList);
    }
    /// <summary>
    /// Hides the UI, freezes all mech input and plays the start camera path through pathCamera. It
    /// shows the caption at 2 seconds, fades at 8 and stops the path at 11. Start restores the main
    /// camera and input afterwards.
    /// </summary>
    IEnumerator StartEvent()
    {
        ActiveGameUI(false);
        MwUtil.AllMechEntityInputEnable(false);
        FadeScreen.FadeTo(1f, 0f, 1f);
        startCameraPath.Play();
        SetCamera(pathCamera);
		
		yield return new WaitForSeconds(2f);
        InGameCaption.Instance.ShowText(Localization.instance.Get("MISSION05_CAPTION"), 5f);
		yield return new WaitForSeconds(6f);
        FadeScreen.FadeOut(1f);
        yield return new WaitForSeconds(3f);
        startCameraPath.Stop();
    }
    /// <summary>
    /// Waits one frame, then ends the stage as a success.
    /// </summary>
    IEnumerator OnEscapeEnter()
    {
        yield return null;        
        MissionSuccess();
    }

    void ShowMissionDialog()
    {
        InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION05_DIALOG1"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
    }
    void ShowMissionDialog2()
    {
        InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION05_DIALOG2"), 3f, InGameDialog.PORTRAIT_TYPE.WINGMAN);
    }
    void ShowMissionDialog3()
    {
        InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION05_DIALOG3"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
    }
    void ShowMissionList()
    {
        UIMissionManager.Instance.AddItem(1, Localization.instance.Get("MISSION05_OBJECTIVE1"), 1);
        UIMissionManager.Instance.Show();
    }
    void AddNewMission()
    {
        UIMissionManager.Instance.AddItem(2, Localization.instance.Get("MISSION01_OBJECTIVE2"), 1);
    }
    void EraseMission()
    {
        UIMissionManager.Instance.EraseItem(2);
    }
    void HideMissionList()
    {
        UIMissionManager.Instance.Hide();
    }
    void ShowMissionListAgain()
    {
        UIMissionManager.Instance.Show();
    }

    void ClearMissionList()
    {
        UIMissionManager.Instance.Clear();
    }

    void SquadSpawnDialog()
    {
        InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION05_DIALOG5"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
    }

    // Update is called once per frame
	void Update (){
        base.Update();
	}

    /// <summary>
    /// Replaces the player with a fresh spawn at NewSpawnPoint. The current player is made immortal
    /// through a 5.5-second dialog wait and a 1.3-second fade, then destroyed and respawned. It is
    /// turned on half a second later and faded back in, about 7.3 seconds in all.
    /// </summary>
    IEnumerator StartWalkerModeEvent()
    {
        if (ControlPlayer != null)
        {
            MwHealth health = ControlPlayer.GetComponent<MwHealth>();
            health.isImmortal = true;
        }
        InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION05_DIALOG4"), 5f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
        yield return new WaitForSeconds(5.5f);
        FadeScreen.FadeOut(1f);
        yield return new WaitForSeconds(1.3f);
        Destroy(ControlPlayer);

        // Moves the object named PlayerSpawner onto NewSpawnPoint before spawning, so a spawn
        // taken from PlayerSpawner's position lands at the new point.
        GameObject.Find("PlayerSpawner").transform.position = GameObject.Find("NewSpawnPoint").transform.position;
        SpawnPlayerAtSpawnPoint();
        
        IsCinemaMode = false;
        yield return new WaitForSeconds(0.5f);
        // DontRequireReceiver lets this pass quietly if nothing on the new player handles
        // OnTurnOnMechInGame.
        ControlPlayer.SendMessage("OnTurnOnMechInGame", 0.1f, SendMessageOptions.DontRequireReceiver);
        FadeScreen.FadeIn(1f);

        if (ControlPlayer != null)
        {
            // This reads ControlPlayer after the respawn, so it clears immortality on whatever
            // player that now holds, not on the destroyed one.
            MwHealth health = ControlPlayer.GetComponent<MwHealth>();
            health.isImmortal = false;
        }

        
    }

    /// <summary>
    /// Example for phase 0: kills one and two only raise destroyedBot. Kill three resets it to 0,
    /// spawns prefabSpawner2 and moves to phase 1. Phase 1 repeats this with prefabSpawner3, and
    /// phase 2 with the squad named SquadSpawner.
    /// </summary>
    protected override void DestroyObj(GameObject obj, MwEntityInfo info)
    {
        switch (phase)
        {
            case 0:
                this.destroyedBot++;
                if (this.destroyedBot == 3)
                {
                    this.destroyedBot = 0;
                    List<GameObject> bots = new List<GameObject>();
                    this.prefabSpawner2.Spawn(gameObject, ref bots);
                    phase++;
                }
                break;
            case 1:
                this.destroyedBot++;
                if (this.destroyedBot == 3)
                {
                    this.destroyedBot = 0;
                    List<GameObject> bots = new List<GameObject>();
                    this.prefabSpawner3.Spawn(gameObject, ref bots);
                    phase++;
                }
                break;
            case 2:
                 this.destroyedBot++;
                if (this.destroyedBot == 3)
                {
                    this.destroyedBot = 0;
                    List<GameObject> bots;
                    // Each squad member gets OnTurnOnMechInGame with 1. Unlike the player's
                    // message, this SendMessage requires a receiver.
                    this.SpawnSquadAtSpawnPoint("SquadSpawner", out bots);
                    foreach (GameObject bot in bots)
                    {
                        bot.SendMessage("OnTurnOnMechInGame", 1);
                    }
                    phase++;
                }
                break;
            case 3:
                // From phase 3 on, only names containing "walker" count, matched case-sensitively.
                if (obj.name.Contains("walker"))
                {
                    this.destroyedBot++;
                    // The walker-mode swap starts on the first walker kill, and only if the player
                    // exists with health above 0.
                    if(this.destroyedBot == 1)
                    {
                        if (ControlPlayer != null)
                        {
                            GameObject curPlayer = ControlPlayer.gameObject;
                            MwHealth curPlayerHealth = curPlayer.GetComponent<MwHealth>();
                            if (curPlayerHealth != null && curPlayerHealth.curHealth > 0)
                            {
                                StartCoroutine("StartWalkerModeEvent");
                            }
                        }
                    }
                    // On the third walker, the squad spawner name, dialog method and objective
                    // text are set before the coroutine is started by name. The counter resets so
                    // phase 4 counts three new walkers.
                    if (this.destroyedBot == 3)
                    {
                        
                        this.curSquadSpawnerName = "SquadSpawner2";
                        squadInvokeFunctionName = "SquadSpawnDialog";
                        this.addSquadSpawnMissionString = Localization.instance.Get("MISSION03_OBJECTIVE2");
                        StartCoroutine("SquadSpawnWalkerInGamePhase");
                        
                        destroyedBot = 0;
                        phase++;
                    }
                }
                break;

            
            case 4:
                if (obj.name.Contains("walker"))
                {
                    this.destroyedBot++;
                    if (this.destroyedBot == 3)
                    {
                        // Because of ==, MissionSuccess fires once at the third walker. Later
                        // walkers only push the count past 3.
                        MissionSuccess();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Shows two dialog lines, 4 and 8 seconds after it starts.
    /// </summary>
    IEnumerator DestroyPatrolBotEvent()
    {
        yield return new WaitForSeconds(4f);
        InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION04_DIALOG3"), 2f, InGameDialog.PORTRAIT_TYPE.WINGMAN);
        yield return new WaitForSeconds(4f);
        InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION04_DIALOG4"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
    }
}
