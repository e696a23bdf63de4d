/*
 * Builds the util catalogue in its constructor, keyed by integer id: four jammers (1, 2, 10, 11),
 * one armor add-on (20) and four holograms (30, 31, 40, 41). Each description is read from
 * Localization.instance while the set is being built, so that instance must exist before a
 * UtilPartSet is made.
 */
using System.Collections.Generic;

public class UtilPartSet
{
	/// <summary>
	/// Dictionary.Add throws on a repeated key, so every new entry needs an unused id.
	/// </summary>
	public Dictionary<int, UtilPartInfo> dataSet = new Dictionary<int, UtilPartInfo>();

	public UtilPartSet()
	{
		#region jammer
		//shoots down the missiles (BeamDefenseUtil), stops the beams (WallDefenseUtil)
		dataSet.Add(1, new UtilPartInfo("Defenser I", 50, 300, UtilPartInfo.CATEGORY.JAMMER, 0, "Defenser_I", "defenserI", "defenser1", Localization.instance.Get("UTIL_DEFENSER_1")));
		// The arguments follow the UtilPartInfo constructor: name, weight, price, category, info,
		// prefab name, preview prefab name, image name and description.
		dataSet.Add(2, new UtilPartInfo("Defenser II", 60, 700, UtilPartInfo.CATEGORY.JAMMER, 0, "Defenser_II", "defenserII", "defenser2", Localization.instance.Get("UTIL_DEFENSER_2")));
		dataSet.Add(10, new UtilPartInfo("Beam Shield I", 60, 600, UtilPartInfo.CATEGORY.JAMMER, 0, "BeamShield_I", "beamShieldI", "beamshield1", Localization.instance.Get("UTIL_BEAMSHIELD_1")));
		dataSet.Add(11, new UtilPartInfo("Beam Shield II", 70, 1000, UtilPartInfo.CATEGORY.JAMMER, 0, "BeamShield_II", "beamShieldII", "beamshield2", Localization.instance.Get("UTIL_BEAMSHIELD_2")));
		#endregion

		#region add armor
		//AP +20% (ReactiveArmor)
		dataSet.Add(20, new UtilPartInfo("Reactive Armor", 100, 800, UtilPartInfo.CATEGORY.ADD_ARMOR, 20, "ReactiveArmor", "reactiveArmor", "reactive_armor", Localization.instance.Get("UTIL_REACTIVE_ARMOR")));
		#endregion

		#region hologram
		//shorter recharge of the weapon energy (WeaponChargerUtil) and of the booster (BoosterChargerUtil)
		dataSet.Add(30, new UtilPartInfo("Weapon Charger I", 30, 400, UtilPartInfo.CATEGORY.HOLOGRAM, 0, "WeaponCharger_I", "weaponChargerI", "weapon_charger1", Localization.instance.Get("UTIL_WEAPON_CHARGER_1")));
		// Info is 0 on every entry except id 20, whose 20 is the armor bonus in percent.
		dataSet.Add(31, new UtilPartInfo("Weapon Charger II", 40, 800, UtilPartInfo.CATEGORY.HOLOGRAM, 0, "WeaponCharger_II", "weaponChargerII", "weapon_charger2", Localization.instance.Get("UTIL_WEAPON_CHARGER_2")));
		dataSet.Add(40, new UtilPartInfo("Booster Charger I", 30, 400, UtilPartInfo.CATEGORY.HOLOGRAM, 0, "BoosterCharger_I", "boosterChargerI", "booster_charger1", Localization.instance.Get("UTIL_BOOSTER_CHARGER_1")));
		dataSet.Add(41, new UtilPartInfo("Booster Charger II", 40, 800, UtilPartInfo.CATEGORY.HOLOGRAM, 0, "BoosterCharger_II", "boosterChargerII", "booster_charger2", Localization.instance.Get("UTIL_BOOSTER_CHARGER_2")));
		#endregion
	}
}
