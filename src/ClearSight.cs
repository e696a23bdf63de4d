/*
 * Each frame, casts a ray forward up to DistanceToPlayer and asks every renderer it hits to fade.
 * An AutoTransparent component is added the first time an object is hit.
 */
using UnityEngine;

public class ClearSight : MonoBehaviour
{
	public float DistanceToPlayer = 5f;
	
	void Update ()
	{
		RaycastHit[] hits = Physics.RaycastAll(transform.position, transform.forward, DistanceToPlayer);
		
		foreach(RaycastHit hit in hits)
		{
			Renderer rend = hit.collider.renderer;
			if(rend == null)
				continue;
			
			AutoTransparent at = rend.GetComponent<AutoTransparent>();
			
			if(at == null) // never get faded before
			{
				at = rend.gameObject.AddComponent<AutoTransparent>(); // get ready for fading
			}
			at.BeTransparent(); // get faded
		}
	}
}
