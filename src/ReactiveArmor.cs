/*
 * Raises the owner's maximum health by increasePercent at setup and refills current health; the
 * default 20 turns 100 into 120.
 */
using UnityEngine;

public class ReactiveArmor : BaseUtilPart
{
	public float increasePercent = 20f;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	public override void Setup(Transform tr)
	{
		MwHealth health = tr.GetComponent<MwHealth>();
		
		health.maxHealth = health.maxHealth * ( 1 + increasePercent / 100f );
		health.curHealth = health.maxHealth;
	}
}
