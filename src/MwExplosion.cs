using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof (AudioSource))]
public class MwExplosion : MonoBehaviour
{
    public List<GameObject> FXPrefabs = new List<GameObject>();
    public AudioClip Sound;
    public float Radius = 15.0f;
    public float Force = 1000.0f;
    public float UpForce = 10.0f;
    public float Damage = 10f;
    public float CameraShake = 1f;
    public string DamageMethodName = "OnDamage";
    public float SoundMinPitch = 0.8f;
    public float SoundMaxPitch = 1.2f;

    void Awake()
    {
        foreach (var item in FXPrefabs)
        {
            var explosions = item.GetComponents<MwExplosion>();
            if ( explosions.Length > 0)
            {
                Debug.LogError("Error: MwExplosion->FXPrefab must not be a MwExplosion (risk of infinite loop).");
                continue;
            }

            Instantiate(item, transform.position, transform.rotation);
        }

        Collider[] colliders = Physics.OverlapSphere(transform.position, Radius);
        foreach (var hit in colliders)
        {
            // don't apply to self
            if (hit == collider)
            {
                continue;
            }

            if (hit.rigidbody)
            {
                // scale the damage by the % that the collider overlaps the 'splash'
                var damagePercent = 1 - (Vector3.Distance(transform.position, hit.transform.position)/Radius);

                // add explosion force - 
                hit.rigidbody.AddExplosionForce(Force, transform.position, Radius, UpForce);

                // fire damage event as well
                var mwHealth = hit.gameObject.GetComponent<MwHealth>();
                if (mwHealth != null)
                {
                    var dir = (hit.transform.position - transform.position);
                    dir.Normalize();
                    mwHealth.OnDamage(damagePercent*Damage, dir, -1);
                }
            }
        }

        // play sound, but don't tie it to this game object
        AudioController.Play(Sound.name, transform.position, null);

        // delay removal so we don't kill sound effect
        Invoke("Die", 1.0f);
    }

    private void Die()
    {
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
