/*
 * Holds a mech's combat data and applies its parts. Init copies low, high, power and FCS part
 * stats into health, motor, weapon energy and target-search components, measures height from a
 * "top_point" child, spawns utility parts and registers with the minimap. Update recharges booster
 * power, and IsEnableBooster and UseBooster gate boosting with a lockout after the booster
 * empties. The turn-on and turn-off methods pass activation to weapon receivers, start gimmicks
 * and the high-part animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class MwEntityInfo : MonoBehaviour
{
    /// <summary>
    /// Add and Remove both test canBeTarget, so an entry pairs up only if the flag is set before
    /// Awake and stays unchanged until OnDestroy.
    /// </summary>
    public static List<MwEntityInfo> objList = new List<MwEntityInfo>();

    public int team = 0;

    public bool isControlPlayer = false;
    public bool isWingman = false;

    public LowPartInfo lowPart = null;
    public HighPartInfo highPart = null;
    public FCSPartInfo fcsPart = null;
    public PowerPartInfo powerPart = null;

	public bool canBeTarget = true;

    //height of mech
    public float height = 0.0f;

    //나중에 현재의 에너지 게이지 값에 다른 무언가를 더해줄 수 있으므로 변수를 두 개로 유지함
    [HideInInspector]
    public float curBoosterPower = 0.0f;
    [HideInInspector]
    public float maxBoosterPower = 0.0f;

    [HideInInspector]
    public float boosterRechargeTime = 0.0f;
    /// <summary>
    /// Seconds left in the lockout that starts when the booster empties; zero means boosting is
    /// allowed and power regenerates gradually.
    /// </summary>
    public float curBoosterRechargeTime = 0.0f;

    [HideInInspector]
    public Vector3 spawnPosition;
    [HideInInspector]
    public Quaternion spawnRotation;

    [HideInInspector]
    public GameObject dummyCameraNode;

    public List<StartGimic> startGimicList;

    public HighPartAnimation highPartAnimation;

    public List<Transform> projectileList;

    void Awake()
    {
        dummyCameraNode = GameObject.Find("DummyCameraNode");

		if (canBeTarget)
			objList.Add(this);
    }

    void OnDestroy()
    {
		if (canBeTarget)
        	objList.Remove(this);
    }

    /// <summary>
    /// With maxBoosterPower at zero, IsEnableBooster always returns false.
    /// </summary>
    public void SetTurretMode()
    {
        maxBoosterPower = 0.0f;
        curBoosterPower = 0.0f;
        boosterRechargeTime = 0.0f;
    }

    public void Init(int team, bool isControlPlayer, bool isWingman, LowPartInfo low, HighPartInfo high, PowerPartInfo power, FCSPartInfo fcs, List<GameObject> utilResourceList = null)
    {
        this.team = team;

        this.isControlPlayer = isControlPlayer;
        this.isWingman = isWingman;

        this.lowPart = low;
        this.highPart = high;
        this.powerPart = power;
        this.fcsPart = fcs;

        //여기서 아머, 스피드 시스템 초기화
        MwHealth mwHealth = GetComponent<MwHealth>();

        // Armour from the low and high parts together becomes both max and current health; for
        // example, 1200 plus 800 gives 2000.
        float totalAP = lowPart.ap + highPart.ap;

        mwHealth.maxHealth = totalAP;
        mwHealth.curHealth = totalAP;

        MechMotor mm = GetComponent<MechMotor>();

        mm.walkingSpeed = lowPart.speed;
        mm.walkingSnappyness = lowPart.dex;

        mm.isTurretMode = lowPart.isTurret;

        maxBoosterPower = powerPart.boostPower;
        curBoosterPower = maxBoosterPower;

        boosterRechargeTime = powerPart.boostRechargeTime;

        //부스터와 마찬가지로 추후에 장착하는 무언가가 있으면 curWeaponEnergy에 반영해줘야 함(예: 훈련모드에서 에너지가 무한대로 사용되면 관제가 따라서 무한대로 적용됨)
        BaseWeaponController weaponController = GetComponent<BaseWeaponController>();

        if (weaponController)
        {
            weaponController.maxWeaponEnergy = powerPart.weaponPower;
            weaponController.curWeaponEnergy = weaponController.maxWeaponEnergy;
            weaponController.weaponEnergyRechargeTime = powerPart.weaponRechargeTime;
        }
        
        // 적, 아군, 와잉맨 등의 패널티(옵션조정)는 여기에
        if (isControlPlayer)
        {
            // The player's search range, aiming range and lock HUD size come straight from the FCS
            // part, with no difficulty scaling.
            PlayerSearchTarget pst = GetComponent<PlayerSearchTarget>();

            pst.sightDistance = fcsPart.searchRange;
            pst.aimingDistance = fcsPart.aimingRange;
            pst.ChangeLockSize(fcsPart.hudSize);
        }
        else
        {
            BaseSearchTarget aiSearcher = GetComponent<BaseSearchTarget>();

            aiSearcher.sightDistance = fcsPart.searchRange;
           
            int difficulty = SaveData.Instance.CurDifficultyLevel;

            float aimingRangeRatio = 1.0f;

            // Difficulty 0 zeroes the AI aiming distance, 1 and 2 widen it by 10% and 15%, and any
            // other value keeps the FCS range; for example, 200 at difficulty 2 becomes 230.
            switch (difficulty)
            {
                case 0:
                    aimingRangeRatio = 0.0f;
                    break;
                case 1:
                    aimingRangeRatio = 1.1f;
                    break;
                case 2:
                    aimingRangeRatio = 1.15f;
                    break;
            }

            aiSearcher.aimingDistance = fcsPart.aimingRange * aimingRangeRatio;
        }
        
        // Height is the vertical gap from this transform to the top_point found under the root, so
        // a top_point 6 units higher gives 6.
        Transform t = MwUtil.FindChildRecursive(transform.root, "top_point");
        height = t.position.y - transform.position.y;

        //부품 생성
        if (utilResourceList != null)
        {
            foreach (GameObject g in utilResourceList)
            {
                // Each util prefab is instantiated at its own stored pose, and then its
                // BaseUtilPart is given this transform through Setup.
                GameObject utilPart = Instantiate(g, g.transform.position, g.transform.rotation) as GameObject;

                BaseUtilPart part = utilPart.GetComponent<BaseUtilPart>();

                part.Setup(transform);
            }
        }

        // The controlled player registers under -1 instead of its team number.
        MinimapManager.Instance.AddEntity(gameObject, isControlPlayer ? -1 : team);
    }

	void Update ()
    {
        // Nothing recharges until Init has supplied a power part.
        if (powerPart != null)
        {
            // During lockout the counter only counts down, and when it reaches zero the booster
            // refills completely at once.
            if (curBoosterRechargeTime > 0.0f)
            {
                curBoosterRechargeTime -= Time.deltaTime;

                if (curBoosterRechargeTime <= 0.0f)
                {
                    curBoosterRechargeTime = 0.0f;

                    curBoosterPower = maxBoosterPower;
                }
            }
            else
            {
                // Outside lockout, power refills linearly and is full in boosterRechargeTime
                // seconds from empty; for example, max 100 with recharge 4 gains 25 per second.
                curBoosterPower += Time.deltaTime * maxBoosterPower / boosterRechargeTime;
                curBoosterPower = Mathf.Min(maxBoosterPower, curBoosterPower);
            }
        }
    }

    /// <summary>
    /// Only the lockout counter is checked here; the amount of power remaining does not affect the
    /// answer.
    /// </summary>
    public bool IsEnableBooster()
    {
        if (maxBoosterPower == 0.0f)    //no booster
        {
            return false;
        }

        return (curBoosterRechargeTime == 0.0f) ? true : false;
    }

    /// <summary>
    /// Draining to zero or below clamps at zero and starts a lockout of boosterRechargeTime
    /// seconds, after which Update refills the booster fully.
    /// </summary>
    public void UseBooster(float v)
    {
        curBoosterPower -= v;

        if (curBoosterPower <= 0.0f)
        {
            curBoosterPower = 0.0f;

            curBoosterRechargeTime = boosterRechargeTime;
        }
    }

    /// <summary>
    /// Gimmicks start after the given delay, and the same delay is passed to OnFirstWeaponActivate
    /// receivers; the hangar methods use zero.
    /// </summary>
    public void OnTurnOnMechInGame(float time)
    {
        DelayedStartGimic(time);

        SendMessage("OnFirstWeaponActivate", time, SendMessageOptions.DontRequireReceiver);

        if (highPartAnimation)
        {
            highPartAnimation.OnActivate();
        }
    }

    public void OnTurnOnMechInHangar()
    {
        DelayedStartGimic(0.0f);

        SendMessage("OnFirstWeaponActivate", 0, SendMessageOptions.DontRequireReceiver);

        if (highPartAnimation)
        {
            highPartAnimation.OnActivate();
        }
    }

    public void OnTurnOffMechInHangar()
    {
        DelayedEndGimic(0.0f);

        SendMessage("OnFirstWeaponDeactivate", 0, SendMessageOptions.DontRequireReceiver);

        if (highPartAnimation)
        {
            highPartAnimation.OnDeactivate();
        }
    }
    
    /// <summary>
    /// Invoke looks the method up by name, so StartGimic and EndGimic must keep those names.
    /// </summary>
    public void DelayedStartGimic(float time)
    {
        Invoke("StartGimic", time);
    }

    public void DelayedEndGimic(float time)
    {
        Invoke("EndGimic", time);
    }

    private void StartGimic()
    {
        foreach (StartGimic gimic in startGimicList)
        {
            gimic.SendMessage("OnStartGimic", SendMessageOptions.DontRequireReceiver);
        }
    }
    
    private void EndGimic()
    {
        foreach (StartGimic gimic in startGimicList)
        {
            gimic.SendMessage("OnEndGimic", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Calls ForceEnd on an MwForwardSteer, if one is present, before snapping to the stored spawn
    /// position and rotation.
    /// </summary>
    public void GotoSpawn()
    {
        MwForwardSteer mfs = GetComponent<MwForwardSteer>();

        if (mfs)
        {
            mfs.ForceEnd();
        }

        transform.position = spawnPosition;
        transform.rotation = spawnRotation;
    }
}
