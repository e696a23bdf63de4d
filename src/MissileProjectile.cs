/*
 * A homing missile that steers inside the PreUpdate hook. Each frame it turns Forward toward the
 * target's center plus random jitter whose radius shrinks from maxNoise as noiseTime seconds
 * elapse. Once within 3 units of that jittered point it stops steering for the rest of the flight,
 * and OnEnable re-arms steering for a reused instance.
 */
using UnityEngine;

public class MissileProjectile : simpleProjectile
{
    float totalTime = 0;
    
	public float noiseTime = 2.0f;
	public float maxNoise = 70f;
	public float chaseTh = 4f;

    bool enableChase = true;
    
    protected virtual void OnEnable()
    {
        base.OnEnable();
        totalTime = 0;
        enableChase = true;
    }
    
    protected override void PreUpdate()
    {
        if (target == null)
        {
            return;
        }
        
        if (!enableChase)
        {
            return;
        }
        
        Vector3 myPos = tr.position;
        Vector3 dest = MwUtil.MechCenterPos(target);
        
        Vector3 toDest = dest - myPos;
        
        float fRatio = Mathf.Clamp(totalTime, 0, noiseTime);
        
        float noise = maxNoise - MwUtil.RemapVal(fRatio, 0, noiseTime, 0, maxNoise);
        
        dest += Random.onUnitSphere * noise;
        
        toDest = dest - myPos;
        
        float distanceFromMe = toDest.magnitude;
        if (distanceFromMe < 3.0f)
        {
            enableChase = false;
        }
        
        toDest /= distanceFromMe;   
        
        // Adds chaseTh × deltaTime of the unit target direction, e.g. 4 × 0.016 ≈ 0.064 at 60 fps,
        // then renormalizes, so the turn is gradual.
        Vector3 combined = Forward + toDest * Time.deltaTime * chaseTh;
        combined.Normalize();
        Forward = combined;
        
        totalTime += Time.deltaTime;
    }    
}
