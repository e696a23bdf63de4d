/*
 * Runs mission six as a two-phase walker hunt. Start plays the aircraft cutscene in cinema mode
 * and switches to the main camera. It then spawns bots at every spawn point, re-enables input,
 * changes music, sets the reward values and calls StartStage before showing objective 1.
 * DestroyObj counts destroyed objects whose name contains "walker". Three in phase 0 complete
 * objective 1 and start the squad-spawn coroutine, and three more in phase 1 complete objective 2
 * and end the mission.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class stage6 : BaseStage {
    /// <summary>
    /// Walkers destroyed in the current phase. It is reset to 0 each time phase advances.
    /// </summary>
    private int destroyedWalker = 0;
    private int phase = 0;
    private CameraPathBezierAnimator cameraPath1;
    private CameraPathBezierAnimator cameraPath2;
    private CameraPathBezierAnimator startCameraPath;
    
    // Use this for initialization
    private IEnumerator Start()
    {
        base.Start();


        yield return null;

        IsCinemaMode = true;
        AudioController.PlayMusic("preBGM");

        // Start resumes only after AircraftEvent has finished.
        yield return StartCoroutine("AircraftEvent");
        IsCinemaMode = false;
        FadeScreen.FadeTo(1f, 0f, 3f);    // Fade out
        SetCamera(mainCamera);

        List<GameObject> spawnObjList = new List<GameObject>();
        // Bots appear only once the cutscene is over and the main camera is back.
        SpawnBotAtAllSpawnPoint(ref spawnObjList);

        MwUtil.AllMechEntityInputEnable(true);
        AudioController.StopMusic(1f);
        yield return new WaitForSeconds(1f);
        AudioController.PlayMusic("mainBGM");
        IsCinemaMode = false;
        ActiveGameUI(true);


        this.rewardFastClearTime = 200f;
        this.rewardBestDestroyCount = 6;
        this.rewardGoldBase = 120.00001f;
        this.rewardGoldExp = 60.000004f;

        // StartStage follows the reward values. The objective list shows 1 second later through
        // Invoke by method name.
        StartStage();
        Invoke("ShowMissionList", 1f);
    }
    /// <summary>
    /// Same timing as the other stages' intro: caption at 2 seconds, fade at 8, camera path stopped
    /// at 11.
    /// </summary>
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
    IEnumerator OnEscapeEnter()
    {
        yield return null;
        MissionSuccess();
    }

    void ShowMissionDialog()
    {
        InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION06_DIALOG1"), 5f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
    }
    void ShowMissionList()
    {
        UIMissionManager.Instance.AddItem(1, Localization.instance.Get("MISSION06_OBJECTIVE1"), 1);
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
        InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION06_DIALOG2"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
    }

    void SquadSpawnDialog2()
    {
        InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION04_DIALOG6"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
    }

    // Update is called once per frame
	void Update (){
        base.Update();
	}

    /// <summary>
    /// Matching uses case-sensitive String.Contains. Example: the third walker in phase 0 sets
    /// phase 1, resets the counter, marks objective 1 as 1 of 1 and starts the squad phase. Three
    /// more walkers mark objective 2 and call MissionSuccess.
    /// </summary>
    protected override void DestroyObj(GameObject obj, MwEntityInfo info)
    {
        switch (phase)
        {

            case 0:
                if (obj.name.Contains("walker"))
                {
                    this.destroyedWalker++;
                    if (this.destroyedWalker == 3)
                    {
                        phase++;
                        this.destroyedWalker = 0;
                        UIMissionManager.Instance.ChangeAccomplishment(1, 1);
                        // These three fields are assigned before StartCoroutine so they are
                        // already in place when SquadSpawnWalkerInGamePhase begins.
                        this.curSquadSpawnerName = "SquadSpawner";
                        this.addSquadSpawnMissionString = Localization.instance.Get("MISSION06_OBJECTIVE2");
                        this.squadInvokeFunctionName = "SquadSpawnDialog";

                        // The coroutine is started by its name string, so renaming it in BaseStage
                        // breaks this call at run time, not at compile time.
                        StartCoroutine("SquadSpawnWalkerInGamePhase");

                    }
                }
                break;
            case 1:
                if (obj.name.Contains("walker"))
                {
                    this.destroyedWalker++;
                    if (this.destroyedWalker == 3)
                    {
                        // After this, phase is 2, which has no case. Later destructions do
                        // nothing, and MissionSuccess runs only once.
                        phase++;
                        this.destroyedWalker = 0;
                        UIMissionManager.Instance.ChangeAccomplishment(2, 1);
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
