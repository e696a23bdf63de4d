/*
 * Shared per-shot data for projectiles: launchers set power, force, speed, travel distance, target
 * and shooter ID, and Type picks the hit effects and the beam-shield rules.
 */
using UnityEngine;

public class BaseProjectile : MonoBehaviour
{
    public GameObject decalPrefab;
    public int effLevel = 0;

    public Type projectileType;
    

	/// <summary>
	/// Instance ID of the shooter's root transform; raycast hits whose transform has this ID are
	/// ignored.
	/// </summary>
	[HideInInspector]
    public int shooterInstanceID;
	
    [HideInInspector]
    public bool isControlPlayerProjectile = false;
	
	[HideInInspector]
    public Transform target;
	
	[HideInInspector]
    public float power = 10;
	
	[HideInInspector]
    public float force = 10;
	
	[HideInInspector]
    public float speed = 10f;
	
	[HideInInspector]
    public float dist = 100.0f;

    
    public enum Type
    {
        KINETIC,
        EXPLOSION,
        BEAM
    };

    protected virtual void Update()
    {
    }
}
