using UnityEngine;

public class CannonSoundTracker : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		 
	}
	
	void CannonTransHit() {
		AudioController.Play("cannonTrans", transform.position);
	}
}
