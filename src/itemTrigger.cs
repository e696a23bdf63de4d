using UnityEngine;

public class itemTrigger : MonoBehaviour {

	public string sceneLogicObjectName;
	public string functionName;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter (Collider other)
	{
		// hu... some mech has child
		MwEntityInfo script = other.transform.root.GetComponent<MwEntityInfo>();
		if (script == null)
		{
			return;
		}

		if (!script.isControlPlayer)
		{
			return;
		}

		GameObject.Find(sceneLogicObjectName).SendMessage(functionName);
		AudioSource.PlayClipAtPoint(audio.clip, transform.position);
		gameObject.SetActive(false);
	}
}
