/*
 * Builds mech GameObjects from part index numbers. The public creators look up part data in
 * ItemManager's sets, load the matching prefabs from Resources, and pass them to a private
 * assembler. The assembler instantiates a base prefab, mounts the low and high parts under its
 * "low" and "high" children, and links components on the base to those parts. Weapons go onto
 * "WA_" points in the high part through joint prefabs. MwEntityInfo is then initialised with team
 * and role flags, and CreateBot also copies reward, AI range and accuracy values from a BotSet
 * entry.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

[System.Serializable]
public class EntityFactory : MonoBehaviour
{

	//プレイヤーを作るデバッグコード
	static public GameObject CreatePlayer(string name, int lowPartNum, int highPartNum , int powerPartNum, int fcsPartNum, List<int> weaponNumSet, List<int> utilNumSet, Vector3 pos, Quaternion rot)
	{		
		//				name, team,     isCP,  isWM,   baseName
		return CreateEntity(name, 0, true, false, "mechPreset/BasePlayer", lowPartNum, highPartNum , powerPartNum, fcsPartNum, weaponNumSet, utilNumSet, pos, rot);
	}
	
	/// <summary>
	/// Differs from CreatePlayer in three ways: it uses the enemy base prefab, it marks the entity
	/// as a wingman rather than player-controlled, and so it gets no cockpit part. Its team is
	/// still 0, like the player.
	/// </summary>
	static public GameObject CreateWingman(string name, int lowPartNum, int highPartNum , int powerPartNum, int fcsPartNum, List<int> weaponNumSet, List<int> utilNumSet, Vector3 pos, Quaternion rot)
	{
		
				  
		return CreateEntity(name, 0, false, true, "mechPreset/BaseEnemy", lowPartNum, highPartNum, powerPartNum, fcsPartNum, weaponNumSet, utilNumSet, pos, rot);

	}		

	//敵を作るデバッグコード
	static public GameObject CreateBot(int botNum, int team, Vector3 pos, Quaternion rot)
	{
		
		// A new BotSet is built on every call, and botNum indexes its dataSet directly with no
		// range check here.
		BotSet set = new BotSet ();
		BotInfo info = set.dataSet [botNum];

		GameObject go = CreateEntity (info.botName, team, false, false, "mechPreset/BaseEnemy", 
		                              info.lowPartNum, 
		                              info.highPartNum,
		                              info.powerPartNum,
		                              info.fcsPartNum,
		                              info.weaponNumSet,
		                              info.utilNumSet, 
		                              pos, rot);

		// The enemy base prefab must carry RewardIndicatorSetter, which is used without a null
		// check, unlike MechAI and AIWeaponController below.
		RewardIndicatorSetter setter = go.GetComponent<RewardIndicatorSetter> ();
		setter.gold = info.rewardGold;
		setter.exp = info.rewardExp;
		setter.score = info.rewardScore;


		MechAI ai = go.GetComponent<MechAI> ();
		if (ai) {

			// Clamps the ratio into 0.1 to 1.0 with a warning, so 1.5 becomes 1.0 and 0.05 becomes
			// 0.1. The clamped value is written back onto info before it is copied to the AI.
			if(info.combatRangeRatio > 1.0f){
				Debug.LogWarning("CombatRangeRatio must be smaller than 1.f");
				info.combatRangeRatio = 1.0f;
			}

			if(info.combatRangeRatio < 0.1f){
				Debug.LogWarning("CombatRangeRatio must be greater than 0.1f");
				info.combatRangeRatio = 0.1f;
			}


			ai.combatRangeRatio = info.combatRangeRatio;
		}

		AIWeaponController weaponCtrl = go.GetComponent<AIWeaponController>();
		if(weaponCtrl){
			weaponCtrl.shootAccurate = info.accurate;
		}
		return go;
	}
	
	/// <summary>
	/// Each part number indexes the matching dataSet in ItemManager.Instance. The weapon and util
	/// lists may be null, which simply yields no weapons or utils.
	/// </summary>
	static public GameObject CreateEntity(string name, int team, bool isControlPlayer, bool isWingman, string baseName, int lowPartNum, int highPartNum , int powerPartNum, int fcsPartNum, List<int> weaponNumSet, List<int> utilNumSet, Vector3 pos, Quaternion rot)
	{
		HighPartSet highSet = ItemManager.Instance.highSet;
		LowPartSet lowSet = ItemManager.Instance.lowSet;
		PowerSet powerSet = ItemManager.Instance.powerSet;
		FCSSet fcsSet = ItemManager.Instance.fcsSet;
		WeaponPartSet weaponSet = ItemManager.Instance.weaponSet;
		UtilPartSet utilSet = ItemManager.Instance.utilSet;
		
		HighPartInfo highInfo = highSet.dataSet [highPartNum];
		List<GameObject> weapons = new List<GameObject>();
		List<GameObject> utils = new List<GameObject> ();
		LowPartInfo lowInfo = lowSet.dataSet [lowPartNum];
		PowerPartInfo powerInfo = powerSet.dataSet [powerPartNum];
		FCSPartInfo fcsInfo = fcsSet.dataSet [fcsPartNum];
		
		// Paths are a fixed folder plus the info's prefabName, for example "parts/weapon/" +
		// prefabName. The loaded prefabs are collected here and only instantiated later in the
		// assembler.
		if(weaponNumSet != null){
			foreach(int weaponNum in weaponNumSet){
				WeaponPartInfo info = weaponSet.dataSet [weaponNum];			
				weapons.Add (Resources.Load ("parts/weapon/" + info.prefabName) as GameObject);
			}
		}
		
		if(utilNumSet != null){
			foreach(int utilNum in utilNumSet){
				UtilPartInfo info = utilSet.dataSet[utilNum];
				string url = "parts/util/" + info.prefabName;
				GameObject utilGo = Resources.Load(url) as GameObject;
				utils.Add(utilGo);
			}
		}
		
		GameObject highPart = Resources.Load ("parts/high/" + highInfo.prefabName) as GameObject;
		GameObject lowPart = Resources.Load ("parts/low/" + lowInfo.prefabName) as GameObject;
		// Only player-controlled entities load a cockpit, named by the high part info's
		// cockpitName; otherwise the assembler receives null.
		GameObject cockpitPart = isControlPlayer ? Resources.Load ("parts/cockpit/" + highInfo.cockpitName) as GameObject : null;
		GameObject target = CreateEntity (name, baseName, lowPart, highPart, weapons, utils, pos, rot, cockpitPart);
		// Init receives the util prefab list as loaded here, together with the team and role
		// flags. If the base has no MwEntityInfo, the entity is returned uninitialised.
		MwEntityInfo entityInfo = target.GetComponent (typeof(MwEntityInfo)) as MwEntityInfo;
		
		if (entityInfo) {
			entityInfo.Init (team, isControlPlayer, isWingman, lowInfo, highInfo, powerInfo, fcsInfo, utils);
		}
		
		return target;
	}
	
	/// <summary>
	/// The base prefab is placed at pos and rot. Each part is instantiated at its own prefab
	/// transform and then attached under the base's "low" and "high" children, which must exist.
	/// </summary>
	static GameObject CreateEntity(string name, string baseName, GameObject lowPart, GameObject highPart, List<GameObject> weaponSet, List<GameObject> utilSet, Vector3 pos, Quaternion rot, GameObject cockpitPart)
	{
		GameObject go = Instantiate(Resources.Load (baseName) as GameObject, pos, rot) as GameObject;
		GameObject newLowPart = Instantiate (lowPart, lowPart.transform.position, lowPart.transform.rotation) as GameObject;
		GameObject newHighPart = Instantiate(highPart, highPart.transform.position, highPart.transform.rotation) as GameObject;
		

		go.name = name;
		Transform lowTrans = go.transform.Find ("low");
		Transform highTrans = go.transform.Find ("high");	

		MwUtil.AttachKeepLocal (lowTrans.transform, newLowPart.transform);
		MwUtil.AttachKeepLocal (highTrans.transform, newHighPart.transform);


		// The cockpit mounts under the same "high" node as the high part. For the player, the low
		// part's legacy animation is also set to AlwaysAnimate, so it keeps playing while off
		// screen.
		if (cockpitPart) {
			GameObject newCockpitPart = Instantiate (cockpitPart, cockpitPart.transform.position, cockpitPart.transform.rotation) as GameObject;
			if (newCockpitPart) {
				MwUtil.AttachKeepLocal (highTrans.transform, newCockpitPart.transform);
			}

			if (newLowPart.animation) {
				newLowPart.animation.cullingType = AnimationCullingType.AlwaysAnimate;
			}
		}


		// The damage effect comes from the instantiated high part, so health feedback follows the
		// chosen high part. It is null if that part has none.
		MwHealth health = go.GetComponent<MwHealth> ();
		if (health) {
			MwDamageEffect effect = newHighPart.GetComponent<MwDamageEffect> ();
			health.damageEffect = effect;
		}

		// Start gimics are added high part first, then low part.
		MwEntityInfo info = go.GetComponent<MwEntityInfo> ();
		if (info) {
			StartGimic higheGimic = newHighPart.GetComponent<StartGimic>();
			if(higheGimic){
				info.startGimicList.Add(higheGimic);
			}

			StartGimic lowGimic = newLowPart.GetComponent<StartGimic>();
			if(lowGimic){
				info.startGimicList.Add(lowGimic);
			}
			info.highPartAnimation = newHighPart.GetComponent<HighPartAnimation>();
		}



	
		// highPartMovementからlowPartを参照出来るように設定する
		// 動きを同期するため
		MechMotor motor = (MechMotor)go.GetComponent (typeof(MechMotor));
		LowPartAnimation lpa = (LowPartAnimation)newLowPart.GetComponent (typeof(LowPartAnimation));
		if (lpa) {
			lpa.motor = motor;
		}
		// highPartMovement is looked up on the base's "high" node and used without a null check.
		// Its low reference is assigned before MakeStoreLowPartJoint is called.
		highPartMovement movement = (highPartMovement)highTrans.GetComponent (typeof(highPartMovement));
		movement.lowPartTransform = go.transform.Find ("low");
		movement.MakeStoreLowPartJoint ();
	

		// 武器関係の取り付け
		if (weaponSet.Count > 0) {
			List<Transform> weaponPointSet = new List<Transform>();
			MwUtil.FindAllTransform(newHighPart.transform, "WA_", ref weaponPointSet);
			JointsSet jointsSet = new JointsSet();

			if(weaponPointSet.Count > 0){
				BaseWeaponController controller = (BaseWeaponController)go.GetComponent(typeof(BaseWeaponController));
				// Weapons take WA_ points in list order, following the order FindAllTransform
				// returns them, so the high part needs at least as many points as weapons. The
				// array index matches the point index.
				BaseWeapon[] newWeaponSet = new BaseWeapon [weaponSet.Count];
				int weaponPointCounter = 0;
				foreach(GameObject weapon in weaponSet){
					GameObject createdWeapon = Instantiate(weapon, weapon.transform.position, weapon.transform.rotation) as GameObject;
					// The number after the first underscore picks the joint; for example, a point
					// named "WA_3" gives 3.
					string[] st = weaponPointSet[weaponPointCounter].name.Split('_');
					int attachSetNum = int.Parse(st[1]);

					// ショットガンの取り付け箇所変更対応
					if(weapon.name == "Shotgun_SH01"){
						// For the prefab named Shotgun_SH01, joint numbers 3 and 4 become 5 and 6,
						// so "WA_3" loads joint 5. Other numbers pass unchanged.
						if(attachSetNum == 3){
							attachSetNum = 5;
						}
						if(attachSetNum == 4){
							attachSetNum = 6;
						}
					}

					GameObject joint = Resources.Load("parts/joint/" + jointsSet.GetJointName(attachSetNum)) as GameObject;
					GameObject createdJoint = Instantiate(joint, joint.transform.position, joint.transform.rotation) as GameObject;
					
					// The weapon hangs from the "joint" child inside the joint instance, and the
					// joint then goes onto the WA_ point, giving point, joint, weapon nesting. The
					// weapon keeps a reference to its joint.
					Transform jointMountTarget = MwUtil.FindChildRecursive(createdJoint.transform, "joint");
					MwUtil.AttachKeepLocal(jointMountTarget, createdWeapon.transform);
					
					createdWeapon.GetComponent<BaseWeapon>().joint = createdJoint;
					MwUtil.AttachKeepLocal(weaponPointSet[weaponPointCounter], createdJoint.transform);
					BaseWeapon component = createdWeapon.GetComponent (typeof(BaseWeapon)) as BaseWeapon;
					newWeaponSet[weaponPointCounter] = component;
					
					weaponPointCounter++;
				}
				
				// The controller's whole weapon array is replaced. When no WA_ point exists, the
				// array is left untouched and only a message is printed.
				controller.weaponSet = newWeaponSet;
			} else {
				print("don't find weapon joint of high part.");
			}
		}

		return go;
	}
}
