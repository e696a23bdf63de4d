/*
 * Base behavior for most projectiles. Each frame Update calls the PreUpdate hook, moves through
 * ProcessMove, spends the travel budget dist, and raycasts the path from last frame's position
 * against a fixed layer mask. A hit applies damage, a decal, an impulse, a material-based impact
 * effect and camera tremble. Die then either removes the shot at once or, with destroyTime set,
 * stops it, hides its children and removes it later. OnEnable restores this state for pooled
 * reuse, and ImmediatlyDestroy despawns or destroys the object and drops it from the target's
 * projectile list.
 */
using UnityEngine;

public class simpleProjectile : BaseProjectile
{
	[System.Serializable]
	public enum ETrembleType
	{
		NONE,
		WEAK,    // camera effect    
		MEDIUM,    // camera effect    
		STRONG,  // camera effect    
	}

    public ETrembleType trembleType = ETrembleType.WEAK;

    /// <summary>
    /// Zero means Die removes the projectile at once; otherwise it stays stopped, with emission off
    /// and children hidden, for that many seconds.
    /// </summary>
    public float destroyTime = 0f;
    float spawnTime;

    // 시간이 곧 거리이다.
    protected Transform tr;
    /// <summary>
    /// Position at the end of the previous Update, used as the start of this frame's hit-test ray.
    /// </summary>
    protected Vector3 prevPos;
    
    int mask;
	int ecLayer;
	
    /// <summary>
    /// Spawn position, reset in OnEnable; beams measure their drawn length from it.
    /// </summary>
    protected Vector3 startPos;
    protected Vector3 hitPos;
    protected float sqrLengthToTargetAtStartPos;
    
    Vector3 forward;

	[HideInInspector]
    public bool alreadyKilled = false;
    
    
    protected bool usePool = false;
    
    /// <summary>
    /// Children hidden by Die, shown again in OnEnable so a pooled instance looks whole; only
    /// children that were active at Die time are recorded.
    /// </summary>
    System.Collections.Generic.List<GameObject> hiddenChildren = new System.Collections.Generic.List<GameObject>();
    

    static Quaternion localRot = Quaternion.Euler(90, 0, 0);
    
    /// <summary>
    /// Setting Forward also turns the transform, so the heading used for movement and the model's
    /// orientation stay in step.
    /// </summary>
    public Vector3 Forward
    {
        get
        {
            return forward;
        }
        set
        {
            forward = value;
			// forward must be normalized.
            tr.forward = value;
        }
    }

    protected ParticleSystem particle;
    
    void Awake()
    {
        // Raycasts in Update hit only layers 19, 22, 24 and 30.
        mask = 0;
        mask |= 1 << 19;
        mask |= 1 << 22;
        mask |= 1 << 24;
        mask |= 1 << 30;
        ecLayer = LayerMask.NameToLayer("entityCollision");

        alreadyKilled = false;
		
		particle = GetComponentInChildren<ParticleSystem>();
        
        tr = transform;
    }
    
    /// <summary>
    /// Receiving OnSpawned marks the instance as pool-owned, so ImmediatlyDestroy despawns it
    /// instead of destroying it.
    /// </summary>
    void OnSpawned()
    {
        usePool = true;
    }

    protected virtual void OnEnable()
    {
        tr = transform;    
        
        // The heading is re-read from the transform on each enable, so the spawn rotation sets the
        // direction of flight.
        forward = tr.forward;
        
        spawnTime = Time.time;
        prevPos = tr.position;
        alreadyKilled = false;
        // Clearing destroyed re-arms ImmediatlyDestroy for a reused instance.
        destroyed = false;
        
        if (particle) // prevent error message
        {
            particle.enableEmission = true;
        }
        
        foreach (GameObject child in hiddenChildren)
        {
            if (child) child.SetActive(true);
        }
        hiddenChildren.Clear();
        
        startPos = tr.position;
    }
    
    public void Die()
    {
        // Set first so Update stops moving and hit-testing at once, even while a delayed destroy
        // is pending.
        alreadyKilled = true;

        if (destroyTime == 0)
        {
            ImmediatlyDestroy();
        }
        else
        {
            speed = 0;

            if (particle) // prevent error message
            {
                particle.enableEmission = false;
            }
            
            // Children carrying DoNotDesoroyBulletImmediatly stay visible; all others are hidden
            // until the delayed destroy.
            foreach (Transform childTr in transform)
            {
                DoNotDesoroyBulletImmediatly test = childTr.GetComponent<DoNotDesoroyBulletImmediatly>();
                
                if (test)
                {
                    
                }
                else
                {
                    if (childTr.gameObject.activeSelf) hiddenChildren.Add(childTr.gameObject);
                    childTr.gameObject.SetActive(false);
                }
            }
            
            
            Invoke("ImmediatlyDestroy", destroyTime);            
        }
    }

	bool destroyed = false;
	
    protected void ImmediatlyDestroy()
    {        
		// Guards against a second despawn or destroy; OnEnable clears the flag.
		if (destroyed)
		{
			return;
		}
		
        if (usePool)
        {
            PoolManager.Pools["Projectiles"].Despawn(transform);                        
        }
        else
        {
            Destroy(gameObject);
        }
        
        destroyed = true;
        
        // Keeps the target's projectileList from holding this transform after it is gone.
        if (target)
        {
            MwEntityInfo info = target.GetComponent<MwEntityInfo>();
            
            if (info)
            {
                info.projectileList.Remove(tr);
            }
        }
    }

    /// <summary>
    /// Hook run at the start of every Update, before the alreadyKilled check, so it also runs on
    /// killed projectiles.
    /// </summary>
    protected virtual void PreUpdate()
    {
        
    }

    MaterialImpactClip GetMaterialImpact(PhysicMaterial mat)
    {
        if (projectileType == Type.KINETIC)
        {
            return MaterialImpactManager.GetKineticTypeHitEffect(mat, effLevel);
        }
        else if (projectileType == Type.EXPLOSION)
        {
            return MaterialImpactManager.GetExplosionTypeHitEffect(mat, effLevel);
        }
        else if (projectileType == Type.BEAM)
        {
            return MaterialImpactManager.GetBeamTypeHitEffect(mat, effLevel);
        }

        return null;
    }
    
    public void MakeTremble()
    {
        // Low quality skips tremble entirely; WEAK, MEDIUM and STRONG differ in the call and
        // strength they pass, and NONE adds nothing.
        if (MaterialImpactManager.Instance.currentQuality == EffQuality.Low)
        {
            return;
        }
        
        float dpsRatio = 0.6f;
        
        if (trembleType == ETrembleType.WEAK)
        {
            TrembleManager.instance.AddWeaponFireTest(tr.position, 1.5f, 100, dpsRatio);
        }
        
        if (trembleType == ETrembleType.MEDIUM)
        {
            TrembleManager.instance.AddExplosion(tr.position, 0.4f, 100, dpsRatio);
        }
        
        if (trembleType == ETrembleType.STRONG)
        {
            TrembleManager.instance.AddExplosion(tr.position, 0.9f, 100, dpsRatio);
        }
    }

    /// <summary>
    /// Spawns from the Effect pool when this projectile is pooled and instantiates otherwise; the
    /// audio plays in both cases.
    /// </summary>
    public void MakeDestroyEffect(Vector3 pos, Quaternion rotation, PhysicMaterial mat)
    {
        MaterialImpactClip mic = GetMaterialImpact(mat);

        if (mic == null)
        {
            return;
        }
        
        if (mic.effect != null)
        {
            if (usePool)
            {
                PoolManager.Pools["Effect"].Spawn(mic.effect.transform, pos, rotation);
            }
            else
            {
                Instantiate(mic.effect, pos, rotation);                
            }
        }

        if (mic.audioClip != null)
        {
            AudioController.Play(mic.audioClip.name, pos, null);
        }
    }

    protected virtual void ProcessMove()
    {
        tr.position += Forward * speed * Time.deltaTime;            
    }
    
    protected virtual void Update()
    {     
        PreUpdate();      
        
        if (alreadyKilled)
        {
            return;
        }

        ProcessMove();
        // dist is the remaining travel distance: with speed 50 and dist 100, the budget runs out
        // after 2 seconds.
        dist -= speed * Time.deltaTime;
        
        // Running out of distance kills the shot but does not return, so this frame's path is
        // still hit-tested.
        if (dist < 0)
        {
            hitPos = tr.position;
            Die();
        }

        Vector3 dir = tr.position - prevPos;
        float d = dir.magnitude;
        
        // Skipped when the projectile did not move this frame, which avoids a zero-length ray.
        if (d > 0)
        {
            dir /= d;           
            RaycastHit h;
            
            bool hittest = Physics.Raycast(prevPos, dir, out h, d, mask);

            if (hittest && h.transform.GetInstanceID() != shooterInstanceID)
            {

                // 빔끼리의 관통을 막기위한 루틴
                BeamShield bs;
                bool effforTest = true;
                
                // Beams pass through BeamShields fired by their own shooter and stop at any other
                // shield; other projectile types pass through every BeamShield.
                if (projectileType == Type.BEAM)
                {
                    bs = h.transform.GetComponent<BeamShield>();

                    if (bs)
                    {
                        if (bs.shooterInstanceID == shooterInstanceID)
                        {
                            effforTest = false;
                        }
                        else
                        {
                            effforTest = true;
                        }
                    }
                    else
                    {
                        effforTest = true;
                    }
                }
                else
                {
                    if (h.transform.GetComponent<BeamShield>() == null)
                    {
                        effforTest = true;
                    }
                    else
                    {
                        effforTest = false;
                    }
                }

                if (effforTest)
                {
                    hitPos = h.point;
                    // Snapping to the hit point makes prevPos, saved at the end of this frame, the
                    // impact point.
                    transform.position = h.point;
                    Die();
                    
                    int layer = h.collider.transform.gameObject.layer;
                    
                    // Effect
                    Quaternion surfaceForward = Quaternion.LookRotation(h.normal);
                    
                    // Decals skip colliders on the entityCollision layer and appear only above
                    // Medium quality.
                    if (decalPrefab && layer != ecLayer 
                        && MaterialImpactManager.Instance.currentQuality > EffQuality.Medium)
                    {
                        // HINT: 총알 흔적 이펙트
						Transform enemyTransform = h.collider.transform;
						
						GameObject decal = (GameObject) GameObject.Instantiate(decalPrefab, h.point, Quaternion.identity);
						
						Vector3 localScale = decal.transform.localScale;
						decal.transform.parent = enemyTransform;
						
						decal.transform.localPosition = enemyTransform.InverseTransformPoint(h.point);;
						decal.transform.rotation = surfaceForward;
						
						// A unit-scale parent gives the decal a random spin around world z;
						// otherwise the spin is skipped and the scale restore below is applied.
						if (enemyTransform.lossyScale == Vector3.one)
						{
							decal.transform.Rotate(Vector3.forward, Random.Range(0, 360), Space.World);
						}
						else
						{
							// 부모의 localScale이 여러 레벨이 겹쳐 있는 경우에도,
							// child를 false된 상태에서 부모 관계를 끊은 후 localscale을 복구한 후에 다시 parenting하면 되는 듯 하다.
							decal.transform.parent = null;
							decal.transform.localScale = localScale;
							decal.transform.parent = enemyTransform;
						}
						
						MwDecalManager.Add(decal);
					}                    
					
                    // Damage
                    
                    MwHealth hp = h.collider.GetComponent<MwHealth>();                        

                    // Damage goes to a MwHealth on the collider first, else to one on the hit
                    // transform, never both; dir is this frame's unit travel direction.
                    if (hp)
                    {
                        hp.OnDamage(this.power, dir, shooterInstanceID);
                    }
                    else
                    {
                        MwHealth hpp = h.transform.GetComponent<MwHealth>();
                        if (hpp)
                        {
                            hpp.OnDamage(this.power, dir, shooterInstanceID);
                        }
                    }                            

                    // Hit Force
                    if (h.rigidbody && MaterialImpactManager.Instance.currentQuality > EffQuality.Medium)
                    {
                        h.rigidbody.AddForceAtPosition(Forward * this.force, h.point, ForceMode.Impulse);
                    }

                    Quaternion q = surfaceForward * localRot;

                    // At Low quality, only surfaces whose shared material is named Metal get an
                    // impact effect.
                    if (MaterialImpactManager.Instance.currentQuality == EffQuality.Low)
                    {
                        if (h.collider.sharedMaterial && h.collider.sharedMaterial.name == "Metal")
                        {
                            MakeDestroyEffect(h.point, q, h.collider.sharedMaterial);                                   
                        }
                    }
                    else
                    {
                        MakeDestroyEffect(h.point, q, h.collider.sharedMaterial);                        
                    }
                    
                    // Shots by the controlled player always tremble. Other targeted shots tremble
                    // only when the target is the controlled player and the surface has no
                    // material or a Metal one. Untargeted shots tremble only if the controlled
                    // player fired them.
                    if (target)
                    {
                        if (isControlPlayerProjectile)
                        {
                            MakeTremble();
                        }
                        else
                        {
                            // sharedMaterial이 없는 애들도 shrink되지 않도록 하기 위한 루틴                      

                            if (h.collider.sharedMaterial == null)
                            {
                                MwEntityInfo ei = target.GetComponent<MwEntityInfo>();

                                if (ei && ei.isControlPlayer)
                                {
                                    MakeTremble();
                                }
                            }
                            
                            if (h.collider.sharedMaterial && h.collider.sharedMaterial.name == "Metal")
                            {
                                MwEntityInfo ei = target.GetComponent<MwEntityInfo>();

                                if (ei && ei.isControlPlayer)
                                {
                                    MakeTremble();
                                }
                            }
                        }
                    }
                    else
                    {
                        if (isControlPlayerProjectile)
                        {
                            MakeTremble();
                        }
                    }
                }
            }
        }
        
        // Saved after all movement so next frame's ray starts exactly where this one ended,
        // leaving no gaps between the tested paths.
        prevPos = tr.position;
    }
}
