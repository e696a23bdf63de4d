/*
 * Runs several components' late-frame work from one LateUpdate through a multicast delegate, in a
 * fixed order: controller, lock-on, HUD, then each weapon charge circle. Start builds the chain
 * only once, from this object and the main camera's MwHUD.
 */
using UnityEngine;

public class MwExcuteManager : MonoBehaviour {
	
	delegate void lateUpdate();
	lateUpdate manager;
	
	// Use this for initialization
	void Start () {
		MechMotor motor = GetComponent<MechMotor>();
		PlayerMechController controller = GetComponent<PlayerMechController>();
		PlayerSearchTarget searchTarget = GetComponent<PlayerSearchTarget>();
		MwHUD hud = TrembleManager.instance.mainCamera.GetComponent<MwHUD>();
		
		if(controller)
		{
			manager += controller.LateUpdateForDelegate;
		}
		
		if(searchTarget)
		{
			manager += searchTarget.ProcessLockOnEntity;
		}
		
		if(hud)
		{
			manager += hud.LateUpdateForDelegate;
		}
		
		if(hud)
		{
			// Passing true includes inactive circles, so hidden ones are still chained.
			WeaponChargeCircle[] circles = hud.weaponChargeSet.transform.GetComponentsInChildren<WeaponChargeCircle>(true);
			foreach(WeaponChargeCircle circle in circles)
			{
				manager += circle.LateUpdateForDelegate;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void LateUpdate () {
		if(manager != null)
			manager();
	}
}
