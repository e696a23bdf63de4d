/*
 * Plays one muzzle-flash pulse. From LARGE it grows the X/Y width and Z length toward maxScale,
 * holds for idleTime in IDLE, then shrinks both toward zero in SMALL and removes the object. It
 * despawns the object to the "Effect" pool if it came from one and destroys it otherwise. The
 * starting phase comes from the public phase field and is re-applied on spawn and enable, and
 * OnEnable also restores the scale captured in Awake.
 */
using UnityEngine;

public class MuzzleFlashOnce : MonoBehaviour
{
    private Vector3 oriScale;

    private float totalTime = 0.0f;

    private EPhase tempPhase;

    private SpawnPool pool;

    [System.Serializable]
    public enum EPhase
    {
        LARGE,
        IDLE,
        SMALL,
    }

    public float lengthLargeSpeed = 50.0f;
    public float widthLargeSpeed = 20.0f;

    public float lengthSmallSpeed = 50.0f;
    public float widthSmallSpeed = 20.0f;

    public Vector3 maxScale = Vector3.one;

    public float idleTime = 0.1f;

    public EPhase phase = EPhase.SMALL;

    private Vector3 localScale;

    private bool usePool = false;

    /// <summary>
    /// Called by the pool on spawn; from then on, finishing despawns the object instead of
    /// destroying it.
    /// </summary>
    void OnSpawned()
    {
        usePool = true;

        tempPhase = phase;
    }

	void Awake ()
    {
        oriScale = transform.localScale;

        tempPhase = phase;

        pool = PoolManager.Pools["Effect"];
	}

    void OnEnable()
    {
        //Reset scale
        transform.localScale = oriScale;

        tempPhase = phase;
    }

	void Update ()
    {
        float dt = Time.deltaTime;

        // The three phase blocks are separate ifs, so a phase that finishes hands over to the next
        // within the same frame.
        if (tempPhase == EPhase.LARGE)
        {
            float l = transform.localScale.z;
            l = MwUtil.Approach(maxScale.z, l, lengthLargeSpeed * dt);

            float s = transform.localScale.x;
            s = MwUtil.Approach(maxScale.x, s, widthLargeSpeed * dt);

            // X and Y both take the width value s, while Z carries the length.
            localScale.Set(s, s, l);
            transform.localScale = localScale;

            if (l >= maxScale.z && s >= maxScale.x)
            {
                tempPhase = EPhase.IDLE;

                totalTime = 0.0f;
            }
        }

        if (tempPhase == EPhase.IDLE)
        {
            totalTime += dt;

            if (totalTime > idleTime)
            {
                tempPhase = EPhase.SMALL;
            }
        }

        if (tempPhase == EPhase.SMALL)
        {
            float l = transform.localScale.z;
            l = MwUtil.Approach(0.0f, l, lengthSmallSpeed * dt);

            float s = transform.localScale.x;
            s = MwUtil.Approach(0.0f, s, widthSmallSpeed * dt);

            localScale.Set(s, s, l);
            transform.localScale = localScale;

            // Only width is tested, so removal happens when width hits zero, whatever the length
            // is.
            if (s == 0.0f)
            {
                if (usePool)
                {
                    pool.Despawn(gameObject.transform);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }
	}
}
