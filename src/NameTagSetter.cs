/*
 * Creates a name tag under the HUD panel of the orthographic UI root and points it at this object.
 * Awake finds the panel and loads the template, Add instantiates it, and OnDestroy removes the
 * instance along with this object.
 */
using UnityEngine;

[AddComponentMenu("MW Scripts/Logic/Name Tag Setter")]
public class NameTagSetter : MonoBehaviour {
	GameObject mGOHUDPanel;
	GameObject mGOResNameTag;
	GameObject mGONameTagInstance;
	// Use this for initialization
	void Awake() {
		Transform rootTransform = null;
		// If several UI roots have an orthographic camera, the last one in the list wins; if none
		// does, rootTransform stays null.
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
		mGOResNameTag = Resources.Load("GUI/Templates/NameTag") as GameObject;
	}
	
	// Update is called once per frame
	void Update() {
		
	}
	
	void OnDestroy() {
		if(mGONameTagInstance != null) {
			GameObject.Destroy(mGONameTagInstance);
		}
	}
	
	public void Add(string name) {
		if(mGOHUDPanel == null || mGOResNameTag == null) {
			return;
		}
		mGONameTagInstance = NGUITools.AddChild(mGOHUDPanel, mGOResNameTag);
		NameTag nameTag = mGONameTagInstance.GetComponent<NameTag>();
		if(nameTag != null) {
			nameTag.TargetObject = this.gameObject;
			nameTag.Name = name;
		}
	}
}
