/*
 * Holds mainColor, a static, fully opaque Color32 that can be read without an instance.
 */
using UnityEngine;

public class MwColor : MonoBehaviour {
	
	public static Color32 mainColor  = new Color32(41,150,255,255);
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
