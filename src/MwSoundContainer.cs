/*
 * Holds two weapon audio clips behind a static instance. Each Awake overwrites that instance, so
 * the last copy to awaken wins.
 */
using UnityEngine;

public class MwSoundContainer : MonoBehaviour {
	public static MwSoundContainer instance;

	public AudioClip weaponEnableSound;
	public AudioClip weaponEmpty;

	// Use this for initialization
	void Awake () {
		instance = this;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
