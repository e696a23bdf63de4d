/*
 * Tracks a unit's health and turns damage into a delayed death, followed by either a respawn at
 * the start pose or a pooled destroy. OnDamage lowers curHealth and records the shooter. When
 * health reaches zero, it sets a flag, schedules Die through Invoke after a random delay,
 * disables input and starts the dissolve and wait effects. Die hides the object, pays rewards
 * when the recorded shooter is the controlled player, sends DestroyAtHealth to deadReceiveObj,
 * spawns a destroy effect and then schedules Respawn or destroys the object. Respawn keeps
 * retrying until its start sphere is clear, then restores full health, reactivates the unit and
 * gives it back its input.
 */
using UnityEngine;
using System;

public class MwHealth : MonoBehaviour
{
	public float maxHealth = 50.0f;
	public int destroyEffLevel;
	public float minDeathDelay;
	public float maxDeathDelay;
	
	[HideInInspector]
	public float curHealth;
	
	/// <summary>
	/// Captured in Awake, so Respawn returns the unit to where it first woke rather than where it
	/// died.
	/// </summary>
	private Vector3 startPosition;
	private Quaternion startRotation;
	
	public GameObject deadReceiveObj;
	public bool isRespawn;
	public float minRespawnTime = 3.0f;
	public float maxRespawnTime = 3.0f;
	public float respawnCheckRadius = 1.0f;
	public AudioClip respawnSound;
	
	/// <summary>
	/// Instance ID of the last shooter's transform, where -1 means none; Die compares it with the
	/// controlled player's transform ID to decide whether rewards are paid.
	/// </summary>
	private int attackerInstanceID = -1;

	public MwDamageEffect damageEffect;
	
	[HideInInspector]
	public bool isImmortal;
	
	private MwEntityInfo entityInfo;
	
	/// <summary>
	/// Set once death is scheduled; while it is true, OnDamage returns early, so only one Die call
	/// is queued per death.
	/// </summary>
	private bool alreadyDestroyQueued = false;
	
	void Awake()
	{
		curHealth = maxHealth;
		startPosition = transform.position;
		startRotation = transform.rotation;
		entityInfo = GetComponent(typeof(MwEntityInfo)) as MwEntityInfo;
		
		isImmortal = false;
	}
	
	public float GetApRatio()
	{
		// Fraction of health left, from 0 to 1; for example, 20 of 50 gives 0.4, which is below
		// the 0.5 threshold for the low-AP effect.
		return curHealth / maxHealth;
	}
	
	public void OnDamage(float damage, Vector3 dir, int shooterInstanceID)
	{
		if (!enabled || !gameObject.active) {
			return;
		}
		
		if (alreadyDestroyQueued) {
			return;
		}
		
		if (isImmortal) {
			return;
		}
		
		//show indicator 
		GameObject targetObj = BaseStage.instance.ControlPlayer;
		if(targetObj != null ){
			PlayerMechController ctrl = targetObj.GetComponent<PlayerMechController>();
			// The indicator only appears when the hit unit is itself the controlled player in FPS
			// mode and was still alive before this hit.
			if(ctrl != null 
				&& ctrl.fpsMode
				&& curHealth > 0f 
				&& transform.GetInstanceID() == targetObj.transform.GetInstanceID()){
				UIDamageIndicator.Instance.AddIndicator(dir);
			}
		}
		
		curHealth -= damage;
		// Clamped at zero so GetApRatio never goes negative; for example, 30 health taking 45
		// damage ends at 0, not -15.
		curHealth = Mathf.Max(curHealth, 0);
		attackerInstanceID = shooterInstanceID;
		
		if (curHealth <= 0) {
			alreadyDestroyQueued = true;
			
			float destroyDelay = UnityEngine.Random.Range(minDeathDelay, maxDeathDelay);
			Invoke("Die", destroyDelay);
			
			MwUtil.MechEntityInputEnable(gameObject, false, true);
			
			DissolveStarter dissolve = GetComponentInChildren<DissolveStarter>();
			if (dissolve)
				dissolve.StartDissolve();
			
			if (damageEffect)
				damageEffect.AttachDeadWaitEffect();
			
			// Once dead, gravity and heavy drag let the body settle while it waits for Die to run.
			if (rigidbody) {
				rigidbody.useGravity = true;
				rigidbody.drag = 7;
			}
		}
		else {
			if (damageEffect && GetApRatio() < 0.5f)
				damageEffect.AttachLowApEffect();
		}
	}
	
	public void Die()
	{
		// Die arrives through Invoke and may find the component or object already disabled; in
		// that case nothing happens, and no respawn is scheduled either.
		if (!enabled || !gameObject.active) {
			return;
		}
		
		RemoveDecals();
		
		gameObject.SetActiveRecursively(false);
		
		RewardIndicatorSetter reward = GetComponent<RewardIndicatorSetter>();
		
		// Rewards are only paid for kills by the controlled player; kills by other shooters, or
		// with a shooter ID of -1, skip this block.
		if (reward != null) {
			GameObject controlPlayer = BaseStage.instance.ControlPlayer;
			
			// 내가 죽였을때
			if ( (controlPlayer != null) && (attackerInstanceID == controlPlayer.transform.GetInstanceID() ) ) {
				// total annihilation 모드에서는 보상으로 점수가 올라가지 않는다.
				if (CommonData.Instance.StageMode == CommonData.STAGE_TYPE.ARENA) {
					reward.score = 0;
				}
				
				MwEntityInfo entity = GetComponent<MwEntityInfo>();
				if (entity)
				{
					// Killing a unit on the player's own team pays nothing, but it still counts
					// toward the destroy count below.
					if (	controlPlayer.GetComponent<MwEntityInfo>().team != entity.team )
					{
						Vector3 effectPos = gameObject.transform.localPosition;
						
						reward.ShowRewardIndicator(effectPos);
						
						BaseStage.instance.destroyRewardGold += reward.gold;
						BaseStage.instance.destroyRewardExp += reward.exp;
						
						BaseStage.instance.AddDestroyRewardScore(reward.score, effectPos);
					}
				}
				else {
					Vector3 effectPos = gameObject.transform.localPosition;
					reward.ShowRewardIndicator(effectPos);
					
					BaseStage.instance.destroyRewardGold += reward.gold;
					BaseStage.instance.destroyRewardExp += reward.exp;
					
					BaseStage.instance.AddDestroyRewardScore(reward.score, effectPos);
				}
				
				SaveData.Instance.IncreaseDestroyCount();
			}
		}
		
		if (deadReceiveObj)
			deadReceiveObj.SendMessage("DestroyAtHealth", gameObject, SendMessageOptions.DontRequireReceiver);
		
		// A negative destroyEffLevel suppresses both the camera tremble and the destroy effect.
		if (destroyEffLevel >= 0) {
			TrembleManager.instance.AddExplosion(transform.position, 1.0f, 130.0f, 0.5f);
			
			MaterialImpactClip matClip = MaterialImpactManager.GetMechDestroyEffect(null, destroyEffLevel);
			if (matClip != null) {
				if (matClip.effect != null) {
					Instantiate(matClip.effect, transform.position, transform.rotation);
				}
			}
		}
		
		if (isRespawn) {
			
			float respawnTime = UnityEngine.Random.Range(minRespawnTime, maxRespawnTime);
			Invoke("Respawn", respawnTime);
		}
		else {
			ObjectPoolController.Destroy(gameObject);
		}
	}
			
	protected void Respawn()
	{
		if (this == null) {
			return;
		}
		
		int layer = LayerMask.NameToLayer("entityMover");
		int otherMask = 1 << layer;
		
		// If anything on the entityMover layer sits within respawnCheckRadius of the start
		// position, the respawn is postponed by another random interval and checked again.
		if (Physics.CheckSphere(startPosition, respawnCheckRadius, otherMask)) {
			
			float respawnTime = UnityEngine.Random.Range(minRespawnTime, maxRespawnTime);
			Invoke("Respawn", respawnTime);
			
			return;
		}
		
		curHealth = maxHealth;
		alreadyDestroyQueued = false;
		transform.position = startPosition;
		transform.rotation = startRotation;
		
		if (rigidbody != null) {
			rigidbody.angularVelocity = Vector3.zero;
			rigidbody.velocity = Vector3.zero;
		}
		
		// Reactivated only after health, pose and velocities are reset, so the unit comes back
		// already at its start pose.
		gameObject.SetActiveRecursively(true);
		MwUtil.MechEntityInputEnable(gameObject, true, true);
		
		if (audio != null) {
			audio.PlayOneShot(respawnSound);
		}
	}

	protected void RemoveDecals()
	{
	}
}
