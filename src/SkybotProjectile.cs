/*
 * A drone-like projectile that closes in on its target and shoots. After 0.1 seconds it homes on
 * the target with jitter that shrinks over noiseTime. It fires its MwNormalWeapon whenever the
 * target is within bombRange and in front of it and at least 3 seconds have passed since the last
 * shot. It turns its child model m toward the target, and a downward ray lifts the aim point 15
 * units when something on the cmask layer lies within 10 units below.
 */
using UnityEngine;

public class SkybotProjectile : simpleProjectile
{
    float totalTime = 0;
    Transform obj;

	public float chase = 4f;
	public float noiseTime = 2.0f;
	public float maxNoise = 70f;
	public float bombRange = 40f;
    float fireTime = 3f;
    
    /// <summary>
    /// Shared by all instances and set in Start; before any Start runs it is 0, and a raycast with
    /// mask 0 hits nothing.
    /// </summary>
    static int cmask = 0;
    
    void Start()
    {
        cmask = 1 << 30;
    }
    
    protected virtual void OnEnable()
    {
        base.OnEnable();
        totalTime = 0;
        // Starting at 3 lets the first shot fire as soon as range and facing allow.
        fireTime = 3f;
        
        obj = transform.FindChild("m");
    }
    
    
    protected override void PreUpdate()
    {
        if (target == null)
        {
            return;
        }
        
        float dt = Time.deltaTime;
        
        if (totalTime > 0.1f)
        {
            Vector3 myPos = tr.position;
            Vector3 dest = MwUtil.MechCenterPos(target);
            
            Vector3 toDest = dest - myPos;
            float distance = toDest.magnitude;
            
            Vector3 toDirNorm = toDest;
            toDirNorm.Normalize();
            
            Vector3 forward = Forward;
                    
            float dot = Vector3.Dot(toDirNorm, forward);
            
            if (distance < bombRange && dot > 0 && fireTime >= 3f)
            {
            
                AudioController.Play(audio.clip.name, transform.position, null);
                
                MwNormalWeapon bomb = GetComponent<MwNormalWeapon>();
                bomb.MakeMuzzleFlashNonLoop();
                bomb.Fire();
                
                fireTime = 0;
            }
            
            // To prevent bullet crash with terrain.
            
            {
                RaycastHit rHittest;
                
                if (Physics.Raycast(myPos, Vector3.down, out rHittest, 10f, cmask))
                {
                    dest.y += 15f;
                }
            }            
            
            float fRatio = Mathf.Clamp(totalTime, 0, noiseTime);
            
            float noise = maxNoise - MwUtil.RemapVal(fRatio, 0, noiseTime, 0, maxNoise);
            
            dest += Random.onUnitSphere * noise;
            toDest = dest - myPos;
            toDest.Normalize();
            
            Vector3 combined = forward + toDest * dt * chase;
            combined.Normalize();
            Forward = combined; 
        
            if (obj)
            {
                // The model aims at the target's exact center, while the flight direction uses the
                // jittered point.
                Vector3 chasedP = MwUtil.MechCenterPos(target);
                Vector3 v = chasedP - myPos;
                obj.forward = v;
            }
        }      
        
        totalTime += dt;
        fireTime += dt;
    }
}
