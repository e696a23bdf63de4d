/*
 * Runs mission eight: reach the aircraft debris, then survive a timer. Start plays the aircraft
 * cutscene, spawns bots at all spawn points, restores input and music, sets rewards and shows
 * objective 1. aicraftDebriTriggerEnter spawns a wave and sets phase 1. Two seconds later
 * ArriveAircraftDebri completes objective 1 and adds objective 2, and six seconds after that
 * CountTimer starts a 240-second timer, with MissionSuccess scheduled one second after it.
 * Meanwhile DestroyObj cycles phases 1, 2, 0 and round again whenever the watched spawner reports
 * IsHalfDelete, so waves keep coming until the mission ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class stage8 : BaseStage {
    private int destroyedWalker = 0;
    private int destroyedBot = 0;
    private int phase = 0;
    private CameraPathBezierAnimator cameraPath1;
    private CameraPathBezierAnimator cameraPath2;
    private CameraPathBezierAnimator startCameraPath;
    public PrefabSpawner prefabSpawner1;
    public PrefabSpawner prefabSpawner2;
    public PrefabSpawner prefabSpawner3;
    /// <summary>
    /// Only its name is read, to choose the squad spawn point in DestroyObj.
    /// </summary>
    public SquadSpawner squadSpawner;

    // Use this for initialization
    private IEnumerator Start()
    {
        base.Start();

        yield return null;

        AudioController.PlayMusic("preBGM");
        IsCinemaMode = true;

        yield return StartCoroutine("AircraftEvent");
        IsCinemaMode = false;
        FadeScreen.FadeTo(1f, 0f, 3f);    // Fade out
        SetCamera(mainCamera);
        List<GameObject> spawnObjList = new List<GameObject>();
        SpawnBotAtAllSpawnPoint(ref spawnObjList);
        MwUtil.AllMechEntityInputEnable(true);
        AudioController.StopMusic(1f);
        yield return new WaitForSeconds(1f);
        AudioController.PlayMusic("mainBGM");
        IsCinemaMode = false;
        ActiveGameUI(true);

        this.rewardFastClearTime = 329f;
        this.rewardBestDestroyCount = 30;
        this.rewardGoldBase = 120.00001f;
        this.rewardGoldExp = 60.000004f;

        StartStage();
        Invoke("ShowMissionList", 1f);
    }
    IEnumerator StartEvent()
    {
        ActiveGameUI(false);
        MwUtil.AllMechEntityInputEnable(false);
        FadeScreen.FadeTo(1f, 0f, 1f);
        startCameraPath.Play();
        SetCamera(pathCamera);
		
		
        yield return new WaitForSeconds(2f);
                InGameCaption.Instance.ShowText(Localization.instance.Get("MISSION04_CAPTION"), 5f);
		yield return new WaitForSeconds(6f);
        FadeScreen.FadeOut(1f);
        yield return new WaitForSeconds(3f);
		
        startCameraPath.Stop();
    }

    void ShowMissionDialog()
    {
        InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION08_DIALOG1"), 6f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
    }
    void ShowMissionList()
    {
        UIMissionManager.Instance.AddItem(1, Localization.instance.Get("MISSION08_OBJECTIVE1"), 1);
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
        InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION04_DIALOG2"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
    }
    void SquadSpawnDialog2()
    {
        InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION04_DIALOG6"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
    }

    // Update is called once per frame
	void Update () {
        base.Update();
	}

    /// <summary>
    /// Waits a frame and schedules ArriveAircraftDebri. It disables the collider of
    /// aicraftDebriTrigger so it cannot fire again, spawns prefabSpawner1 and sets phase 1, so
    /// DestroyObj watches that spawner next.
    /// </summary>
    IEnumerator aicraftDebriTriggerEnter()
    {
        yield return null;
        Invoke("ArriveAircraftDebri", 2f);
        GameObject go = GameObject.Find("aicraftDebriTrigger");
        if (go)
        {
            go.collider.enabled = false;
        }

        List<GameObject> spawnObjList = new List<GameObject>();
        this.prefabSpawner1.Spawn(gameObject, ref spawnObjList);
        this.phase = 1;
    }
    void ArriveAircraftDebri()
    {
        UIMissionManager.Instance.ChangeAccomplishment(1, 1);
        UIMissionManager.Instance.AddItem(2, Localization.instance.Get("MISSION08_OBJECTIVE2"), 1);

        InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION08_DIALOG2"), 5f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
        
        // Timeline from the trigger: this method runs at 2 seconds and CountTimer at 8.
        // MissionSuccess comes at 8 + 241 = 249 seconds.
        Invoke("CountTimer", 6f);
        AudioController.StopMusic(1f);
       
    }
    void CountTimer()
    {
        float time = 240f;
        UITimer.Instance.Start(time);
        UITimer.Instance.WarningTime = 10f;
        // MissionSuccess is scheduled for time + 1 = 241 seconds, one second past the timer
        // length. WarningTime is set to 10 seconds.
        Invoke("MissionSuccess", time + 1f);
        AudioController.PlayMusic("mainBGM2");
    }


    protected override void DestroyObj(GameObject obj, MwEntityInfo info)
    {
        // if (info) uses Unity's object test, which is false for null or destroyed objects. When
        // the controlled player is destroyed, the timer is hidden, but the phase logic below still
        // runs.
        if(info)
        {
            if(info.isControlPlayer)
            {
                UITimer.Instance.Hide();
            }
        }

        

        // The phases form a loop 0 → 1 → 2 → 0. Each one watches the spawner used on entering it
        // and spawns the next once IsHalfDelete returns true. Example: in phase 1, a destruction
        // after which prefabSpawner1.IsHalfDelete() is true spawns prefabSpawner2 and a squad, and
        // phase becomes 2.
        switch (phase)
        {

            case 0:
                this.destroyedBot++;
                if(prefabSpawner3.IsHalfDelete())
                {
                    this.destroyedBot = 0;
                    List<GameObject> bots = new List<GameObject>();
                    this.prefabSpawner1.Spawn(gameObject, ref bots);
                    phase++;
                }
                break;
            case 1:
                this.destroyedBot++;
                if (prefabSpawner1.IsHalfDelete())
                {
                    this.destroyedBot = 0;
                    List<GameObject> bots = new List<GameObject>();
                    this.prefabSpawner2.Spawn(gameObject, ref bots);
                    phase++;

                    List<GameObject> squads;
                    this.SpawnSquadAtSpawnPoint(squadSpawner.name, out squads);
                    foreach (GameObject squad in squads)
                    {
                        // Each squad member gets OnTurnOnMechInGame with 2f. This SendMessage
                        // requires a receiver.
                        squad.SendMessage("OnTurnOnMechInGame", 2f);
                    }
                }
                break;
            case 2:
                this.destroyedBot++;
                if (prefabSpawner2.IsHalfDelete())
                {
                    this.destroyedBot = 0;
                    List<GameObject> bots = new List<GameObject>();
                    this.prefabSpawner3.Spawn(gameObject, ref bots);
                    // This returns to phase 0 instead of advancing, so the loop keeps spawning for
                    // as long as the stage runs.
                    phase = 0;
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
