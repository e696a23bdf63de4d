/*
 * Runs an AI weapon each frame. It asks the sibling AISearchTarget for a target and fires only
 * when the target is within aiming distance, weapon energy remains, input is enabled and a raycast
 * along the facing direction does not hit a teammate or an object without MwEntityInfo. A random
 * roll weighted by difficulty and the accuracy setting chooses predictive or direct aiming. Firing
 * is edge-triggered, so the base StartFire and EndFire run only when the fire decision changes
 * between frames.
 */
using UnityEngine;

[RequireComponent(typeof(AISearchTarget))]
public class AIWeaponController : BaseWeaponController
{
	/// <summary>
	/// Each value is added to the difficulty base in Update, so larger values make predictive
	/// aiming more likely.
	/// </summary>
	public enum AIShootAccurate
	{
		LOW = 0,
		MEDIUM = 4,
		HIGH = 9
	}
	
	private AISearchTarget targetManager;
	private bool oldFire;
	
	private BaseMotor motor;
	
	public AIShootAccurate shootAccurate;
	
	private int mask;

	void Awake()
	{
		base.Awake();
		motor = GetComponent<BaseMotor>();
		targetManager = GetComponent<AISearchTarget>();
		
		mask = 0;
		// Masking with 0x1f keeps each shift within 0..31, and the raycast can hit only these
		// three layers.
		mask |= 1 << (LayerMask.NameToLayer("entityCollision") & 0x1f);
        mask |= 1 << (LayerMask.NameToLayer("bg static") & 0x1f);
        mask |= 1 << (LayerMask.NameToLayer("T4MObj") & 0x1f);
	}
	
	/// <summary>
	/// Returns true when the ray hits nothing within aiming distance, or hits an entity of another
	/// team.
	/// </summary>
	bool IsSeeingTarget(Transform target)
	{
		RaycastHit hit;
        if (Physics.Raycast(MwUtil.MechCenterPos(transform), motor.facingDirection, out hit, targetManager.aimingDistance, mask))
        {
            MwEntityInfo ei = hit.transform.root.GetComponent<MwEntityInfo>();
			if(ei == null)
                return false;
			MwEntityInfo eiMe = GetComponent<MwEntityInfo>();
			if(ei.team == eiMe.team)
                return false;
        }
		return true;
	}
	
	void Update()
	{
		base.Update();
        
		int difficultyLevel = SaveData.Instance.CurDifficultyLevel;
		
		bool fire = false;
		
		Transform target = targetManager.GetTarget();
		if(target)
		{
			float distance = Vector3.Distance(transform.position, target.position);
			if(distance < targetManager.aimingDistance && curWeaponEnergy > 0.0f)
			{
				if(enableInput && IsSeeingTarget(target))
				{
					fire = true;
				}
				
				int percent;
				switch(difficultyLevel)
				{
					case 1: // Novice
						percent = 1;
						break;
						
					case 2: // Beginner
						percent = 4;
						break;
						
					case 3: // Pro
						percent = 7;
						break;
						
					default:
						percent = 1;
						break;
				}
				
				percent += (int)shootAccurate;
				// The integer Random.Range excludes its maximum, so aimingBit is 1..9. For
				// example, Pro (7) plus MEDIUM (4) gives 11 and always predicts, while Novice (1)
				// plus LOW (0) never predicts.
				int aimingBit = Random.Range(1, 10);
				if (aimingBit < percent)
				{
					WeaponPredictAiming(target);
				}
				else
				{
					WeaponAiming(MwUtil.MechCenterPos(target));
				}
			}
			else
			{
				fire = false;
				WeaponAiming(MwUtil.MechCenterPos(target));
			}
		}
		else
		{
			fire = false;
			WeaponAmingDefault();
		}
		
		if(!oldFire && fire)
		{
			StartFire();
		}
		
		if(oldFire && !fire)
		{
			EndFire();
		}
		
		// Stores this frame's decision so the next frame can detect a change.
		oldFire = fire;
	}
}
