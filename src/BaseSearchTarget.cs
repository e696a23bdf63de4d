/*
 * Base for target finders: it holds sight and aiming ranges, and GetTarget returns null unless a
 * subclass overrides it.
 */
using UnityEngine;

public class BaseSearchTarget : MonoBehaviour
{
    public float sightDistance = 150.0f;
    public float aimingDistance = 100.0f;
    
    public virtual Transform GetTarget()
    {
        return null;
    }
    
    void Start()
    {
    }

    void Update()
    {
    }
}
