/*
 * Registers the object on MinimapManager while it is enabled, using its MwEntityInfo team or else
 * the inspector type, and unregisters it on disable and on destroy.
 */
using UnityEngine;

[AddComponentMenu("MW Scripts/Logic/Mini Map Setter")]
public class MinimapSetter : MonoBehaviour {
	public int type=1;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnEnable(){
		MwEntityInfo n = GetComponent<MwEntityInfo>();
		// The team overwrites type on every enable.
		if(n!=null)
		type = n.team;
		AddToMinimap();
	}
	
	void OnDisable(){
		RemoveFromMinimap();
	}
	void OnDestroy(){
		RemoveFromMinimap();
	}
	
	void AddToMinimap(){
		MinimapManager.Instance.AddEntity(gameObject,type);
	}
	
	void RemoveFromMinimap(){
		MinimapManager.Instance.RemoveEntity(gameObject);
	}
}
