/*
 * Keeps the bullet-hole decals that projectiles leave, oldest first. Past MAX_DECALS the oldest
 * ones are destroyed. Decals that went away with the object they stuck to are dropped from the
 * list as it goes.
 */
using UnityEngine;
using System.Collections.Generic;

public static class MwDecalManager
{
	private const int MAX_DECALS = 30;
	
	private static List<GameObject> decals = new List<GameObject>();
	
	public static void Add(GameObject decal)
	{
		if (decal == null)
		{
			return;
		}
		
		// destroyed decals (with their target, or at a scene change) count as null.
		decals.RemoveAll(d => d == null);
		
		decals.Add(decal);
		
		while (decals.Count > MAX_DECALS)
		{
			GameObject oldest = decals[0];
			decals.RemoveAt(0);
			Object.Destroy(oldest);
		}
	}
}
