/*
 * Draws a beam as a child named bulletScale, stretched from the spawn point to the moving head and
 * driven by a three-phase state machine in LateUpdate. Phase 0 grows the width toward maxWidth at
 * largeSpeed, phase 1 holds that width for about 0.1 seconds, and phase 2 shrinks it toward zero
 * at smallSpeed. The z scale tracks the distance from startPos in every phase, and OnEnable resets
 * the scale and phase so a reused instance starts from nothing.
 */
using UnityEngine;

public class BeamProjectile : simpleProjectile
{    
     
     public float maxWidth = 1.5f;    
     public float smallSpeed = 3.1f;
     public float largeSpeed = 20f;
     
     
    int phase = 0;
    
    float totalTime = 0;
    Transform bulletScaleTr;

	
	
	/// <summary>
	/// base.OnEnable runs first so tr and startPos are set before the child is looked up.
	/// </summary>
	protected override void OnEnable()
    {
        base.OnEnable();
        bulletScaleTr = tr.Find("bulletScale");
        
        if (bulletScaleTr)
        {
            bulletScaleTr.localScale = Vector3.zero;
        }
        
        phase = 0;
    }

    void LateUpdate()
    {
        if (phase == 1)
        {
            totalTime += Time.deltaTime;
            
            if (totalTime > 0.1f)
            {
                phase = 2;
            }
            
            Vector3 v = startPos - tr.position;            
            Vector3 scale = bulletScaleTr.localScale;
            scale.z = v.magnitude;
            bulletScaleTr.localScale = scale;

            
        }
        else if (phase == 2)
        {
            Vector3 v = startPos - tr.position;            
            Vector3 scale = bulletScaleTr.localScale;
            float width = scale.x;
            width = MwUtil.Approach(0, width, smallSpeed * Time.deltaTime);
                
            scale.x = width;
            scale.y = width;
            
            scale.z = v.magnitude;            
            bulletScaleTr.localScale = scale;
            
            
        }
        else if (phase == 0)
        {
            
            Vector3 v = startPos - tr.position;
            float distance = v.magnitude;
            
            Vector3 scale = bulletScaleTr.localScale;
            float width = scale.x;
            width = MwUtil.Approach(maxWidth, width, largeSpeed * Time.deltaTime);
            
            // Width is capped by the beam's current length: if the head is only 0.4 units from
            // startPos, a width of 0.6 becomes 0.4, and phase 1 begins only once the beam is at
            // least maxWidth long.
            if (width > distance)
            {
                width = distance;
            }
            
            if (width >= maxWidth)
            {
                phase = 1;
                totalTime = 0;
            }
            
            scale.x = width;
            scale.y = width;
            scale.z = distance;            
            bulletScaleTr.localScale = scale;
            
            
        }        
    }
}
