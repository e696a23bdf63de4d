/*
 * Shortens the owner's booster recharge time by increasePercent at setup, never below zero; the
 * default 20 turns 5 seconds into 4.
 */
using UnityEngine;

public class BoosterChargerUtil : BaseUtilPart
{
	public float increasePercent = 20f;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	public override void Setup(Transform tr)
	{
		MwEntityInfo entityInfo = tr.GetComponent<MwEntityInfo>();
		
		entityInfo.boosterRechargeTime = entityInfo.boosterRechargeTime * ( 1 - increasePercent / 100f );
		entityInfo.boosterRechargeTime = Mathf.Max( 0 , entityInfo.boosterRechargeTime );
	}
}
