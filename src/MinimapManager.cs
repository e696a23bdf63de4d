/*
 * Lazy singleton that records minimap markers while no UIMinimap exists and forwards them straight
 * to UIMinimap once one does.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("")]
public class MinimapManager
{
	public Dictionary<GameObject, int> DicEntities = new Dictionary<GameObject, int>();
	
	#region variables
	private class Nested
    {
        static internal readonly MinimapManager instance = new MinimapManager();
    }

    private MinimapManager()
    {
    }
	#endregion
	#region public functions
	public void AddEntity(GameObject entity, int info)
	{
		// An entity that is already buffered only has its info updated. A new entity is buffered
		// only when no minimap is present; otherwise it goes to UIMinimap and is not stored here.
		if (DicEntities.ContainsKey(entity) == true)
			DicEntities[entity] = info;
		else if (UIMinimap.Instance == null)
			DicEntities.Add(entity, info);
		else
			UIMinimap.Instance.AddEntity(entity, info);
	}
	
	public void RemoveEntity(GameObject entity)
	{
		// Removes from both places, so it works whichever path AddEntity took.
		DicEntities.Remove(entity);
		if (UIMinimap.Instance != null)
			UIMinimap.Instance.RemoveEntity(entity);
	}
	
	public void Clear()
	{
		DicEntities.Clear();
	}
	#endregion
	#region properties
	public static MinimapManager Instance
	{
		get
		{
			return Nested.instance;
		}
	}
	#endregion
}
