/*
 * Defines stage descriptions and builds the tables of campaign and infinity stages keyed by stage
 * number. StageInfo holds a stage's title, difficulty, description, scene to load, preview image
 * and a requirement value. StageSet fills its tables in its constructor. It pulls most titles and
 * descriptions from Localization.instance, which therefore must exist first, and the text is fixed
 * when the set is built.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class StageInfo
{
	/// <summary>
	/// Ordered from easiest to hardest; the campaign uses all four values.
	/// </summary>
	public enum Difficult
	{
		easy,normal,hard,veryHard
	}
	/// <summary>
	/// A display title; campaign entries hold localized text here, while infinity entries hold
	/// fixed English strings.
	/// </summary>
	public string stageName;
	public Difficult difficult = Difficult.easy;
	public string desc;
	/// <summary>
	/// Name of the scene to load for this stage.
	/// </summary>
	public string sceneName;
	public string previewImageName;
	/// <summary>
	/// Defaults to 0 when the constructor argument is omitted, as it is for every campaign stage.
	/// </summary>
	public int stageRequirement = 0;
	public StageInfo (string stageName, Difficult difficult, string desc, string sceneName, string previewImageName, int stageRequirement = 0)
	{

		this.stageName = stageName;
		this.desc = desc;
		this.sceneName = sceneName;
		this.previewImageName = previewImageName;
		this.difficult = difficult;
		this.stageRequirement = stageRequirement;
	}
}

public class StageSet
{
	/// <summary>
	/// Each table is keyed from 1 upward by stage number; Dictionary.Add throws ArgumentException
	/// on a repeated key.
	/// </summary>
	public Dictionary<int, StageInfo> campaignSet = new Dictionary<int, StageInfo>();
	public Dictionary<int, StageInfo> arenaSet = new Dictionary<int, StageInfo>();
	public Dictionary<int, StageInfo> infinitySet = new Dictionary<int, StageInfo>();
	/// <summary>
	/// The three tables are kept separate, so the same key means a different stage in each one.
	/// </summary>
	public StageSet()
	{
		//campaignset

		campaignSet.Add (1, new StageInfo (Localization.instance.Get("STAGE1_TITLE"), StageInfo.Difficult.easy, Localization.instance.Get("STAGE1_DESC"), "stage1", "previewstage1"));
		// Campaign stage N uses localization keys STAGEN_TITLE and STAGEN_DESC, scene "stageN" and
		// preview "previewstageN". For example, stage 2 loads scene "stage2" at normal difficulty.
		// Stages 5 through 23 are all veryHard.
		campaignSet.Add (2, new StageInfo (Localization.instance.Get("STAGE2_TITLE"), StageInfo.Difficult.normal, Localization.instance.Get("STAGE2_DESC"), "stage2", "previewstage2"));
		campaignSet.Add (3, new StageInfo (Localization.instance.Get("STAGE3_TITLE"), StageInfo.Difficult.hard, Localization.instance.Get("STAGE3_DESC"), "stage3", "previewstage3"));
		campaignSet.Add (4, new StageInfo (Localization.instance.Get("STAGE4_TITLE"), StageInfo.Difficult.hard, Localization.instance.Get("STAGE4_DESC"), "stage4", "previewstage4"));
		campaignSet.Add (5, new StageInfo (Localization.instance.Get("STAGE5_TITLE"), StageInfo.Difficult.veryHard, Localization.instance.Get("STAGE5_DESC"), "stage5", "previewstage5"));
		campaignSet.Add (6, new StageInfo (Localization.instance.Get("STAGE6_TITLE"), StageInfo.Difficult.veryHard, Localization.instance.Get("STAGE6_DESC"), "stage6", "previewstage6"));
		campaignSet.Add (7, new StageInfo (Localization.instance.Get("STAGE7_TITLE"), StageInfo.Difficult.veryHard, Localization.instance.Get("STAGE7_DESC"), "stage7", "previewstage7"));
		campaignSet.Add (8, new StageInfo (Localization.instance.Get("STAGE8_TITLE"), StageInfo.Difficult.veryHard, Localization.instance.Get("STAGE8_DESC"), "stage8", "previewstage8"));
		campaignSet.Add (9, new StageInfo (Localization.instance.Get("STAGE9_TITLE"), StageInfo.Difficult.veryHard, Localization.instance.Get("STAGE9_DESC"), "stage9", "previewstage9"));
		campaignSet.Add (10, new StageInfo (Localization.instance.Get("STAGE10_TITLE"), StageInfo.Difficult.veryHard, Localization.instance.Get("STAGE10_DESC"), "stage10", "previewstage10"));
		campaignSet.Add (11, new StageInfo (Localization.instance.Get("STAGE11_TITLE"), StageInfo.Difficult.veryHard, Localization.instance.Get("STAGE11_DESC"), "stage11", "previewstage11"));
		campaignSet.Add (12, new StageInfo (Localization.instance.Get("STAGE12_TITLE"), StageInfo.Difficult.veryHard, Localization.instance.Get("STAGE12_DESC"), "stage12", "previewstage12"));
		campaignSet.Add (13, new StageInfo (Localization.instance.Get("STAGE13_TITLE"), StageInfo.Difficult.veryHard, Localization.instance.Get("STAGE13_DESC"), "stage13", "previewstage13"));
		campaignSet.Add (14, new StageInfo (Localization.instance.Get("STAGE14_TITLE"), StageInfo.Difficult.veryHard, Localization.instance.Get("STAGE14_DESC"), "stage14", "previewstage14"));
		campaignSet.Add (15, new StageInfo (Localization.instance.Get("STAGE15_TITLE"), StageInfo.Difficult.veryHard, Localization.instance.Get("STAGE15_DESC"), "stage15", "previewstage15"));
		campaignSet.Add (16, new StageInfo (Localization.instance.Get("STAGE16_TITLE"), StageInfo.Difficult.veryHard, Localization.instance.Get("STAGE16_DESC"), "stage16", "previewstage16"));
		campaignSet.Add (17, new StageInfo (Localization.instance.Get("STAGE17_TITLE"), StageInfo.Difficult.veryHard, Localization.instance.Get("STAGE17_DESC"), "stage17", "previewstage17"));
		campaignSet.Add (18, new StageInfo (Localization.instance.Get("STAGE18_TITLE"), StageInfo.Difficult.veryHard, Localization.instance.Get("STAGE18_DESC"), "stage18", "previewstage18"));
		campaignSet.Add (19, new StageInfo (Localization.instance.Get("STAGE19_TITLE"), StageInfo.Difficult.veryHard, Localization.instance.Get("STAGE19_DESC"), "stage19", "previewstage19"));
		campaignSet.Add (20, new StageInfo (Localization.instance.Get("STAGE20_TITLE"), StageInfo.Difficult.veryHard, Localization.instance.Get("STAGE20_DESC"), "stage20", "previewstage20"));
		campaignSet.Add (21, new StageInfo (Localization.instance.Get("STAGE21_TITLE"), StageInfo.Difficult.veryHard, Localization.instance.Get("STAGE21_DESC"), "stage21", "previewstage21"));
		campaignSet.Add (22, new StageInfo (Localization.instance.Get("STAGE22_TITLE"), StageInfo.Difficult.veryHard, Localization.instance.Get("STAGE22_DESC"), "stage22", "previewstage22"));
		campaignSet.Add (23, new StageInfo (Localization.instance.Get("STAGE23_TITLE"), StageInfo.Difficult.veryHard, Localization.instance.Get("STAGE23_DESC"), "stage23", "previewstage23"));

		//infinity set
		infinitySet.Add(1, new StageInfo("INFINITY 1", StageInfo.Difficult.easy, Localization.instance.Get("INFINITY1_DESC"), "arena1", "previewarena1", 5));
		// Infinity stages reuse the arena scenes arena1 to arena3 and carry requirement values 5,
		// 10 and 15; their titles are not localized.
		infinitySet.Add(2, new StageInfo("INFINITY 2", StageInfo.Difficult.easy, Localization.instance.Get("INFINITY2_DESC"), "arena2", "previewarena2", 10));
		infinitySet.Add(3, new StageInfo("INFINITY 3", StageInfo.Difficult.easy, Localization.instance.Get("INFINITY3_DESC"), "arena3", "previewarena3", 15));
	}

}
