/*
 * Runs mission nine, where destroying six objects whose names contain "Box" wins the stage. Start
 * plays the aircraft cutscene, spawns bots at all spawn points, restores input and music, sets
 * rewards and, after StartStage, shows objective 1 with maxItemCount as its goal. DestroyObj
 * checks for a box first and returns, so boxes never reach the walker logic. Other destructions
 * feed a walker counter: four walkers move phase 0 to 1 and start the squad-spawn coroutine, then
 * three each move it to 2 and to 3.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class stage9 : BaseStage {
    private int destroyedWalker = 0;
    private int phase = 0;
    private CameraPathBezierAnimator cameraPath1;
    private CameraPathBezierAnimator cameraPath2;
    private CameraPathBezierAnimator startCameraPath;

    /// <summary>
    /// Boxes destroyed so far. It is shown as objective progress and compared with maxItemCount.
    /// </summary>
    private int itemCount = 0;
    /// <summary>
    /// Number of boxes needed to win. ShowMissionList uses it as the objective goal, so changing it
    /// keeps the goal and the win check in step.
    /// </summary>
    private int maxItemCount = 6;

	// Use this for initialization
	private IEnumerator Start () {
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

        this.rewardFastClearTime = 348f;
        this.rewardBestDestroyCount = 9;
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
        InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION09_DIALOG1"), 10f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
    }
    void ShowMissionList()
    {
        UIMissionManager.Instance.AddItem(1, Localization.instance.Get("MISSION09_OBJECTIVE1ABR"), maxItemCount, true);
        UIMissionManager.Instance.Show();
    }
    void SquadSpawnDialog()
    {
        InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION09_DIALOG2"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
    }

    // Update is called once per frame
	void Update (){
        base.Update();
	}

    protected override void DestroyObj(GameObject obj, MwEntityInfo info)
    {
        // A name containing both "Box" and "walker" counts only as a box. Example: the sixth box
        // sets itemCount to 6, updates progress to 6 and calls MissionSuccess. Later boxes raise
        // the count with no second call, because of ==.
        if(obj.name.Contains("Box"))
        {
            this.itemCount++;
            UIMissionManager.Instance.ChangeAccomplishment(1, this.itemCount);
            if (itemCount == maxItemCount)
            {
                MissionSuccess();
            }

            return;
        }

        switch (phase)
        {

            case 0:
                if (obj.name.Contains("walker"))
                {
                    this.destroyedWalker++;
                    // Phase 0 needs four walkers, one more than the later phases.
                    if (this.destroyedWalker == 4)
                    {
                        phase++;
                        this.destroyedWalker = 0;
                        this.curSquadSpawnerName = "SquadSpawner";
                        this.addSquadSpawnMissionString = Localization.instance.Get("MISSION09_OBJECTIVE2");
                        this.squadInvokeFunctionName = "SquadSpawnDialog";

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
                        // Phases 1 and 2 only move the counter on. Phase 3 has no case, so walker
                        // kills after that are ignored.
                        phase++;
                        this.destroyedWalker = 0;
                    }
                }
                break;

            case 2:
                if (obj.name.Contains("walker"))
                {
                    this.destroyedWalker++;
                    if (this.destroyedWalker == 3)
                    {
                        phase++;
                        this.destroyedWalker = 0;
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
