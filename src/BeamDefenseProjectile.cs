/*
 * A beam that intercepts another projectile. Each frame it runs the normal beam movement and hit
 * test, then, if still alive, measures how far its target lies from the point
 * MwUtil.ClosestPointOnLine gives for this frame's path. Within 4 units, if the target is a
 * simpleProjectile, it kills both, spawns an impact effect facing back along its flight and adds
 * camera tremble.
 */
using UnityEngine;

public class BeamDefenseProjectile : BeamProjectile    
{
    static Quaternion localRot = Quaternion.Euler(90, 0, 0);
    
    void Awake()
    {
        
    }
    
    void Start()
    {
        
    }
    
    // Update is called once per frame
    void Update()
    {
        // Captured before base.Update overwrites prevPos, so the tested path spans this frame's
        // movement.
        Vector3 prevPos = this.prevPos;
        
        base.Update();
        
        if (alreadyKilled)
        {
            return;
        }
        
        if (target)
        {
            Vector3 dir = target.position - transform.position;
            Vector3 leftP = MwUtil.ClosestPointOnLine(prevPos, transform.position, target.position);
            
            Vector3 toHitPos = target.position - leftP;
            float distance = toHitPos.magnitude;
            
            if (distance < 4f)
            {
                simpleProjectile sp = target.GetComponent<simpleProjectile>();
                
                if (sp)
                {
                    sp.Die();
                    Die();                   
                    
                    Quaternion qq = Quaternion.LookRotation(-transform.forward);
                    Quaternion q = qq * localRot;
                    
                    MakeDestroyEffect(transform.position, q, null);
                    MakeTremble();
                }
            }
        }
    }
}
