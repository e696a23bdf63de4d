/*
 * Shortens the entity's weapon energy recharge time by increasePercent, e.g. 20 turns 5 seconds
 * into 4, and clamps it at zero when the percent exceeds 100.
 */
using UnityEngine;

public class WeaponChargerUtil : BaseUtilPart
{
    public float increasePercent = 20;
    
    void Start()
    {

	}
    
    public override void Setup(Transform tr)
    {
        BaseWeaponController weaponController = tr.GetComponent<BaseWeaponController>();
        
        weaponController.weaponEnergyRechargeTime *= ( 1 - increasePercent/100);
        weaponController.weaponEnergyRechargeTime = Mathf.Max(0, weaponController.weaponEnergyRechargeTime);
    }
}
