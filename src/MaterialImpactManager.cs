/*
 * Maps physics materials to hit, footstep and mech-destroy effects for one of three quality tiers.
 * Awake picks the tier, fills the static map from that tier's array and then sets Instance, so the
 * static getters work only after Awake has run. Each getter looks up the material, clamps the
 * level to the last available atom and returns a random clip from that atom.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

[System.Serializable]
public class MaterialImpactClip {
	public GameObject effect;
	public AudioClip audioClip;
}

/// <summary>
/// Holds interchangeable clips for one level; GetRandomClip returns one uniformly at random, or
/// null when the array is empty.
/// </summary>
[System.Serializable]
public class MaterialImpactAtom {
	public MaterialImpactClip[] data;
	public MaterialImpactClip GetRandomClip ()
	{
		if (data.Length == 0) {
			return null;
		}
		
		int rand = Random.Range (0, data.Length);
		return data [rand];
	}
}

/// <summary>
/// Effect table for one material; each array is indexed by level, with one atom per level.
/// </summary>
[System.Serializable]
public class MaterialImpact {
	public PhysicMaterial physMaterial;
	public MaterialImpactAtom[] kineticProjectile;
	public MaterialImpactAtom[] explosionProjectile;
	public MaterialImpactAtom[] beamProjectile;
	public MaterialImpactAtom[] footStamp;
	public MaterialImpactAtom[] mechDestroy;
}

public class MaterialImpactManager : MonoBehaviour {

	public MaterialImpact[] materialArray;
	public MaterialImpact[] materialArrayMid;
	public MaterialImpact[] materialArrayLow;
	
	public int[] testArr;

	static MaterialImpact defaultMaterial;
	/// <summary>
	/// Both fields are static and so shared by every instance; the last Awake to run replaces the
	/// map and the default.
	/// </summary>
	static Dictionary<PhysicMaterial, MaterialImpact> materialMap;
	public bool autoDetect = true;
	public EffQuality currentQuality=EffQuality.High;
	
	public static MaterialImpactManager Instance;

	void Awake ()
	{
		Debug.Log("----------> size = "+testArr.Length);
		
		Debug.Log("Material impact 1");
		
		if (autoDetect) {
			AutoDetectQuality ();
		}
		
		materialMap = new Dictionary<PhysicMaterial, MaterialImpact> ();
		
		Debug.Log("Material impact 2");
		
		// The chosen tier's array needs at least one entry, because entry 0 becomes the fallback;
		// a duplicate or null physMaterial makes Dictionary.Add throw.
		switch (currentQuality) {
		case EffQuality.High:
			foreach (MaterialImpact mat in materialArray) {
				materialMap.Add (mat.physMaterial, mat);
			}
			defaultMaterial = materialArray [0];
			break;
		case EffQuality.Medium:
			foreach (MaterialImpact mat in materialArrayMid) {
				materialMap.Add (mat.physMaterial, mat);
			}
			defaultMaterial = materialArrayMid [0];
			break;
		case EffQuality.Low:
			foreach (MaterialImpact mat in materialArrayLow) {
				materialMap.Add (mat.physMaterial, mat);
			}
			defaultMaterial = materialArrayLow [0];
			break;
		}
		
		Debug.Log("Material impact 3");
		
		Debug.Log("Material array size = "+ materialArray.Length);
		
		Debug.Log("Material impact 4");
		
		// Set last, so Instance is non-null only once the map is built; MwDamageEffect reads
		// currentQuality through it.
		Instance = this;
	}
	
	void AutoDetectQuality ()
	{
		currentQuality = MwQualityCheck.GetQuality ();
	}

	/// <summary>
	/// Levels past the end reuse the last atom: with 3 atoms, level 5 reads index 2. Level must be
	/// zero or more, since negatives are not clamped.
	/// </summary>
	public static MaterialImpactClip GetKineticTypeHitEffect (PhysicMaterial mat, int level)
	{
		MaterialImpact impactMaterial = GetMaterial (mat);
		int size = impactMaterial.kineticProjectile.Length;
    
		if (size == 0) {
			return null;
		}

		if (level < size) {
			return impactMaterial.kineticProjectile[level].GetRandomClip();
		}
    
		return impactMaterial.kineticProjectile[size-1].GetRandomClip();
	}

	/// <summary>
	/// Same clamping as the kinetic lookup, over explosionProjectile.
	/// </summary>
	public static MaterialImpactClip GetExplosionTypeHitEffect (PhysicMaterial mat, int level)
	{
		MaterialImpact impactMaterial = GetMaterial(mat);
		int size = impactMaterial.explosionProjectile.Length;
		if(size== 0)
		{
			return null;
		}
		
		if (level < size)
		{
			return impactMaterial.explosionProjectile[level].GetRandomClip();
		}
		
		return impactMaterial.explosionProjectile[size-1].GetRandomClip();
	}

	/// <summary>
	/// Same clamping, over beamProjectile.
	/// </summary>
	public static MaterialImpactClip GetBeamTypeHitEffect (PhysicMaterial mat, int level)
	{
		MaterialImpact impactMaterial = GetMaterial(mat);
		int size = impactMaterial.beamProjectile.Length;
		if(size== 0)
		{
			return null;
		}
		
		if (level < size)
		{
			return impactMaterial.beamProjectile[level].GetRandomClip();
		}
		
		return impactMaterial.beamProjectile[size-1].GetRandomClip();
	}

	/// <summary>
	/// Checks the level before the size, so with no atoms every level reaches the logged null
	/// return.
	/// </summary>
	public static MaterialImpactClip GetFootStampEffect (PhysicMaterial mat, int level)
	{
		MaterialImpact impactMaterial = GetMaterial(mat);
		int size = impactMaterial.footStamp.Length;
		
		if (level < size)
		{
			return impactMaterial.footStamp[level].GetRandomClip();
		}
		
		if(size == 0)
		{
			Debug.Log("MaterialImpact length==0 error name = "+mat.name);
			return null;
		}
		
		if(impactMaterial == null)
		{
			Debug.Log("MaterialImpact impactMaterial == null error name = "+mat.name);
		}
		
		return impactMaterial.footStamp[size-1].GetRandomClip();
	}

	/// <summary>
	/// Same order of checks as the footstep lookup, over mechDestroy.
	/// </summary>
	public static MaterialImpactClip GetMechDestroyEffect (PhysicMaterial mat, int level)
	{
		MaterialImpact impactMaterial = GetMaterial(mat);
		int size = impactMaterial.mechDestroy.Length;
		
		if (level < size)
		{
			return impactMaterial.mechDestroy[level].GetRandomClip();
		}
		
		if(size == 0)
		{
			Debug.Log("MaterialImpact length==0 error name = "+mat.name);
			return null;
		}
		
		if(impactMaterial == null)
		{
			Debug.Log("MaterialImpact impactMaterial == null error name = "+mat.name);
		}
		
		return impactMaterial.mechDestroy[size-1].GetRandomClip();
	}

	/// <summary>
	/// A null material, or one missing from the current tier's map, yields the tier's first entry.
	/// </summary>
	static MaterialImpact GetMaterial (PhysicMaterial phys)
	{
		if (phys == null)
		{
			return defaultMaterial;
		}
		
		if (!materialMap.ContainsKey(phys))
		{
			return defaultMaterial;
		}
		return materialMap[phys];
	}
}
