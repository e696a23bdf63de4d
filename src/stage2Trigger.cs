using UnityEngine;

public class stage2Trigger : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter( Collider other )
	{
		Debug.Log(" -----------------------------------trigger enter");

		MwEntityInfo info = other.transform.root.GetComponent<MwEntityInfo>();
		if( info == null || !info.isControlPlayer )
		{
			return;
		}
		
		GameObject.Find("GameSceneLogic2").SendMessage("OnTriggerEnter");
		this.gameObject.SetActive(false);
	}
	// Update is called once per frame
	void Update () {
	
	}
}
