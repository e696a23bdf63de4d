/*
 * Builds the weapon catalogue in its constructor, keyed by integer id. Player weapons take a
 * localized description from Localization.instance, and id 100 sits under the cash region. The
 * enemy entries (5 to 8, 10 and 1001) pass no description, so they take the empty default and do
 * not read localization. The ids do not run in order: the enemy ids fall between the player ids.
 */
using System.Collections.Generic;

public class WeaponPartSet
{
	/// <summary>
	/// Dictionary.Add throws on a repeated key during construction, so a new weapon needs an unused
	/// id.
	/// </summary>
	public Dictionary<int, WeaponPartInfo> dataSet = new Dictionary<int, WeaponPartInfo>();

	public WeaponPartSet()
	{
		// The arguments are display name, weight, price, prefab name, image name and description;
		// WeaponPartInfo always passes an empty preview prefab name to its base.
		dataSet.Add(1, new WeaponPartInfo("MG M01", 50, 200, "MG_M01", "mg_m01", Localization.instance.Get("WEAPON_MG_M01")));
		dataSet.Add(2, new WeaponPartInfo("Cannon 100mm", 100, 600, "Cannon_100mm", "cannon_100mm", Localization.instance.Get("WEAPON_CANNON_100MM")));
		dataSet.Add(3, new WeaponPartInfo("Shotgun SH01", 70, 400, "Shotgun_SH01", "shotgun_sh01", Localization.instance.Get("WEAPON_SHOTGUN_SH01")));
		dataSet.Add(4, new WeaponPartInfo("AssultRifle", 60, 500, "AssultRifle", "assultrifle", Localization.instance.Get("WEAPON_ASSULTRIFLE")));
		dataSet.Add(9, new WeaponPartInfo("Beam Launcher", 140, 1500, "BeamLauncher", "beamlauncher", Localization.instance.Get("WEAPON_BEAMLAUNCHER")));
		dataSet.Add(11, new WeaponPartInfo("Skybot", 120, 1200, "Skybot", "skybot", Localization.instance.Get("WEAPON_SKYBOT")));

		dataSet.Add(15, new WeaponPartInfo("HornetMissile", 80, 800, "HornetMissile", "hornetmissile", Localization.instance.Get("WEAPON_HORNETMISSILE")));
		dataSet.Add(16, new WeaponPartInfo("HornetMissileEx", 100, 1100, "HornetMissileEx", "hornetmissileex", Localization.instance.Get("WEAPON_HORNETMISSILE_EX")));
		dataSet.Add(17, new WeaponPartInfo("SpearMissile", 90, 900, "SpearMissile", "spearmissile", Localization.instance.Get("WEAPON_SPEARMISSILE")));
		dataSet.Add(18, new WeaponPartInfo("Plasma Cannon", 150, 1600, "PlasmaCannon", "plasmacannon", Localization.instance.Get("WEAPON_PLASMACANNON")));
		dataSet.Add(19, new WeaponPartInfo("Beam Rifle", 90, 1200, "BeamRifle", "beamrifle", Localization.instance.Get("WEAPON_BEAMRIFLE")));
		dataSet.Add(20, new WeaponPartInfo("SpearMissileEx", 110, 1300, "SpearMissileEx", "spearmissileex", Localization.instance.Get("WEAPON_SPEARMISSILE_EX")));
		dataSet.Add(21, new WeaponPartInfo("Thor", 130, 1000, "Thor", "thor", Localization.instance.Get("WEAPON_THOR")));

		#region cash
		dataSet.Add(100, new WeaponPartInfo("MG M10", 60, 1000, "MG_M10", "mg_m10", Localization.instance.Get("WEAPON_MG_M10")));
		#endregion

		#region enemy
		//bots only (BotSet)
		dataSet.Add(5, new WeaponPartInfo("Rocket Launcher", 90, 100, "RocketLauncher", "rocketlauncher"));
		// Every enemy entry is priced 100, and only the weight varies, from 80 to 140.
		dataSet.Add(6, new WeaponPartInfo("Gatling Gun", 80, 100, "GatlingGun", "gatlinggun"));
		dataSet.Add(7, new WeaponPartInfo("Missile Launcher", 90, 100, "MissileLauncher", "missilelauncher"));
		dataSet.Add(8, new WeaponPartInfo("Beam Gun", 80, 100, "BeamGun", "beamgun"));
		dataSet.Add(10, new WeaponPartInfo("Beam Cannon", 140, 100, "BeamCannon", "beamcannon"));
		dataSet.Add(1001, new WeaponPartInfo("enemy1_w", 100, 100, "enemy1_w", "enemy1_w"));
		#endregion
	}
}
