/*
 * Flickers a muzzle flash while playing: every frame it scales the object to a random 50–150% of
 * its starting scale, times a booster factor, and spins it to a random Z angle. AnimatePlay
 * restarts it with a 5x burst, and AnimateStop hides it by zeroing the scale.
 */
using UnityEngine;

public class AnimateMuzzleFlash : MonoBehaviour
{
    private Vector3 oriScale;

    private float totalTime = 0.0f;

    private float boosterScale = 1.0f;

    private bool isPlay = true;

    void Awake()
    {
        oriScale = transform.localScale;

        isPlay = true;
    }

    public void AnimatePlay()
    {
        if (isPlay)
        {
            return;
        }

        isPlay = true;

        transform.localScale = oriScale;
        boosterScale = 5.0f;
    }

    public void AnimateStop()
    {
        isPlay = false;

        transform.localScale = Vector3.zero;
    }

    void Update()
    {
        if (isPlay)
        {
            transform.localScale = oriScale * Random.Range(0.5f, 1.5f) * boosterScale;

            Vector3 euler = transform.localEulerAngles;

            euler.z = Random.Range(0.0f, 90.0f);

            transform.localEulerAngles = euler;

            // At 40 per second the 5x burst falls to the floor of 1 in 0.1 seconds, so the
            // enlarged flare lasts only a few frames.
            boosterScale -= 40.0f * Time.deltaTime;
            boosterScale = Mathf.Max(1.0f, boosterScale);
        }

        totalTime += Time.deltaTime;
    }
}
