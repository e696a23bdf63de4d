/*
 * Spawns a RewardIndicator under the orthographic UI root's HUD panel at a world position, passing
 * on this component's gold, exp and score. Start finds the panel and loads the template, so
 * ShowRewardIndicator does nothing before Start or when either lookup came up empty.
 */
using UnityEngine;

[AddComponentMenu("MW Scripts/Logic/Reward Indicator Setter")]
public class RewardIndicatorSetter : MonoBehaviour {
	public int gold = 20;
	public int exp = 10;
    public int score;
	GameObject mGOHUDPanel;
	GameObject mGOResIndicator;
	// Use this for initialization
	void Start () {
		Transform rootTransform = null;
		System.Collections.Generic.List<UIRoot> l = UIRoot.list;
		foreach(var i in l) {
			Camera c = i.gameObject.GetComponentInChildren<Camera>();
			if(c.orthographic) {
				rootTransform = i.transform;
			}
		}
		Transform t = MwUtil.FindChildRecursive(rootTransform, "HUDPanel");
		if(t != null) {
			mGOHUDPanel = t.gameObject;
		}
		mGOResIndicator	= Resources.Load("GUI/Templates/RewardIndicator") as GameObject;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void ShowRewardIndicator(Vector3 pos) {
		if(mGOHUDPanel == null || mGOResIndicator == null) {
			return;
		}
		
		bool createIndicator = false;
		// No indicator is made when all three amounts are zero or negative.
		if(gold > 0 ||
			exp > 0 ||
			score > 0) {
			createIndicator = true;
		}
		
		
		if(createIndicator)	{
			GameObject resIndicatorInstance	= NGUITools.AddChild(mGOHUDPanel, mGOResIndicator);
			RewardIndicator ri = resIndicatorInstance.GetComponent<RewardIndicator>();
			if(ri != null) {
				// These are set before the indicator's own Start runs, and that Start reads them
				// to build its text.
				ri.TargetPosition = pos;
				ri.Gold = gold;
				ri.Exp = exp;
                ri.Score = score;
			}
		}
	}									
}
