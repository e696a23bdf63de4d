/*
 * A rocket that first drops and then fires its booster and steers. For the first 0.7 seconds its
 * velocity gains 40 units/s² downward; after that it flies at maxSpeed along Forward with a small
 * downward term, homing on the target if one is set. It starts the muzzle flash and plays its
 * sound once, when the booster first lights. ProcessMove is overridden to move by velocity instead
 * of Forward × speed.
 */
using UnityEngine;

public class RocketProjectile : simpleProjectile
{
    float totalTime = 0;
    
    Vector3 startDir;
    
    Vector3 acc;
    
    Transform child;
	public float chaseTh = 4f;
    
    Quaternion startRot;

    float maxSpeed;
    Transform muzzleFlash;
    AnimateMuzzleFlash flash;
    bool isBoosterOn;
    
    /// <summary>
    /// Caches the first child and that child's first child with its AnimateMuzzleFlash, so the
    /// prefab needs that hierarchy.
    /// </summary>
    protected virtual void OnEnable()
    {
        base.OnEnable();
        totalTime = 0;
        startDir = -transform.up;
        
        child = transform.GetChild(0);
		
		
        muzzleFlash = child.GetChild(0);
        flash = muzzleFlash.GetComponent<AnimateMuzzleFlash>();

        startRot = child.localRotation;
    }
    
    void Start()
    {
        Init();
    }  
	
	void OnSpawned()
    {
		usePool = true;
        Init();
    }   
    
    Vector3 velocity;
        
    /// <summary>
    /// Called from both Start and OnSpawned, so pooled and non-pooled rockets start with velocity
    /// 20 along transform.up, the booster off and steering enabled; maxSpeed snapshots speed.
    /// </summary>
    void Init()
    {
        maxSpeed = speed;
        velocity = transform.up * 20f;
        
        flash.AnimateStop();
        isBoosterOn = false;
        
        enableChase = true;
    }

    private bool enableChase = true;
    
    void Chase()
    {
        if (!enableChase)
        {
            return;
        }
        
        Vector3 myPos = transform.position;
        Vector3 dest = MwUtil.MechCenterPos(target);
        
        Vector3 toDest = dest - myPos;
        
        float distanceFromMe = toDest.magnitude;
        if (distanceFromMe < 3.0f)
        {
            enableChase = false;
        }
        
        toDest /= distanceFromMe;   
        
        Vector3 temp = Forward;
        
        Vector3 combined = temp + toDest * Time.deltaTime * chaseTh;
        combined.Normalize();
        
        // acc × deltaTime is small next to maxSpeed, e.g. -15 × 0.016 ≈ -0.24 per frame, so it
        // tilts the heading only slightly down. Once within 3 units, Chase returns early and
        // velocity keeps its last value.
        velocity = combined * maxSpeed + acc * Time.deltaTime;
        
        Vector3 v = velocity;
        v.Normalize();
        Forward = v;
    }
    
    protected override void ProcessMove()
    {
		transform.position += velocity * Time.deltaTime;
    }
	
    
    protected override void PreUpdate()
    {
        
        if (totalTime > 0.7f)
        {
            acc.Set(0, -15, 0);
            
            
            if (target == null)
            {
                velocity = Forward * maxSpeed + acc * Time.deltaTime;
            }
            else
            {
                Chase();
            }
            
            
            if (!isBoosterOn)
            {
                flash.AnimatePlay();
                
                if (audio)
                {
                    AudioController.Play(audio.clip.name, transform.position, null);
                }
            }
            
            isBoosterOn = true;
        }
        else
        {
            acc.Set(0, -40, 0);
            velocity += acc * Time.deltaTime;
        }
        
        totalTime += Time.deltaTime;   
    }
}
