/*
 * A projectile that intercepts another: before normal movement, if its target is within 2.5 units
 * and is a simpleProjectile, it kills the target and itself and spawns an impact effect facing
 * back along its flight. Otherwise base.Update moves it and runs the hit tests.
 */
using UnityEngine;

public class DefenseProjectile : simpleProjectile
{
    static Quaternion localRot = Quaternion.Euler(90, 0, 0);
    
    void Start()
    {
        
    }
    
    // Update is called once per frame
    void Update()
    {
        if (alreadyKilled)
        {
            return;
        }
        
        if (target)
        {
            Vector3 dir = target.position - transform.position;
            float distance = dir.magnitude;
            
            if (distance < 2.5f)
            {
                simpleProjectile sp = target.GetComponent<simpleProjectile>();
                
                if (sp)
                {
                    sp.Die();
                    Die();                  
                    
                    Quaternion qq = Quaternion.LookRotation(-transform.forward);
                    Quaternion q = qq * localRot;
                    
                    MakeDestroyEffect(transform.position, q, null);
                }
            }
        }
        
        // Still called after a kill this frame; simpleProjectile.Update runs PreUpdate and then
        // returns because alreadyKilled is set.
        base.Update();
    }
}
