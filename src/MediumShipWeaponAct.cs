/*
 * Forwards OnFirstWeaponActivate and its time argument to every turret in turretList through
 * SendMessage; turrets without that handler are ignored.
 */
using UnityEngine;

public class MediumShipWeaponAct : MonoBehaviour {
	public GameObject[] turretList;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnFirstWeaponActivate(float time)
	{
		foreach(GameObject turret in turretList)
		{
			turret.SendMessage("OnFirstWeaponActivate",time,SendMessageOptions.DontRequireReceiver);
		}
	}
}
