/*
 * A missile that releases a bomb payload. After 0.8 seconds it homes on the target with jitter
 * that shrinks over noiseTime. Once it is within bombRange and pointing downward, it fires the
 * group of its attached MwNormalWeapon, plays its sound and a shoot effect, and removes itself.
 */
using UnityEngine;

public class SPMissileProjectile : simpleProjectile
{ 
    float totalTime = 0;

    public GameObject shootEffect;
    
    bool isShooted;
	public float chase = 4f;
	public float noiseTime = 2.0f;
	public float maxNoise = 70f;
	public float bombRange = 40f;

    protected virtual void OnEnable()
    {
        base.OnEnable();
        totalTime = 0;
        
        isShooted = false;
    }
    
    
    protected override void PreUpdate()
    {
        if (target == null)
        {
            return;
        }
        
        if (totalTime > 0.8f)
        {
            
            Vector3 myPos = transform.position;
            Vector3 dest = MwUtil.MechCenterPos(target);
            
            Vector3 toDest = dest - myPos;
            float distance = toDest.magnitude;
            
            // A positive dot means the nose points up; release needs dot below zero, so the
            // missile must be diving.
            float dot = Vector3.Dot(Vector3.up, transform.forward);
            
            if (distance < bombRange && dot < 0 && !isShooted)
            {
                AudioController.Play(audio.clip.name, transform.position, null);
                
                MwNormalWeapon bomb = GetComponent<MwNormalWeapon>();
                bomb.FireGroupCount();
                
                
                // Reset only in OnEnable, so each spawn releases at most once; the steering below
                // still runs for the rest of this frame.
                isShooted = true;
                if (shootEffect)
                {
                    PoolManager.Pools["Effect"].Spawn(shootEffect.transform, myPos, transform.rotation);                    
                }
                
                ImmediatlyDestroy();
            }

            float fRatio = Mathf.Clamp(totalTime, 0, noiseTime);
            
            float noise = maxNoise - MwUtil.RemapVal(fRatio, 0, noiseTime, 0, maxNoise);
            
            dest += Random.onUnitSphere * noise;
            toDest = dest - myPos;
            toDest.Normalize();
            
            Vector3 forward = Forward;
            Vector3 combined = forward + toDest * Time.deltaTime * chase;
            combined.Normalize();
            Forward = combined; 
        }      
        
        totalTime += Time.deltaTime;   
    }
}
