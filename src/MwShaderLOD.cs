/*
 * Lowers shader detail on this object's materials as the main camera gets farther away. A
 * coroutine repeats the check at a random period under one second.
 */
using UnityEngine;
using System.Collections;

public class MwShaderLOD : MonoBehaviour
{
	
	public float[] lodLevels = { 1000f, 800f, 600.0f, 400.0f, 200.0f, 100.0f, 50.0f, 10.0f };
	int[] shaderLOD = { 600, 500, 400, 300, 250, 200, 150, 100};
	
	
	// Use this for initialization
	void Start ()
	{
		StartCoroutine("UpdateLOD");
	}
	
	
	void SetLOD(int LOD)
	{
		foreach (Material m in renderer.sharedMaterials) 
		{
			m.shader.maximumLOD = shaderLOD[LOD];
		}
	}
	
	IEnumerator UpdateLOD()
	{
		float period = UnityEngine.Random.value;
		
		Transform cam = Camera.main.transform;
		float[] levels = new float[lodLevels.Length];
		
		int i = 0;
		foreach (float level in lodLevels)
			levels[i++] = level * level;
		
		while (true)
		{
			float distance = (transform.position - cam.position).sqrMagnitude;
			
			int LOD = levels.Length - 1;
			
			// Bands run from far to near, so LOD counts down from the last index. At distance 700
			// the 1000 and 800 bands fail and 600 matches, giving shaderLOD[5] = 200. Nearer than
			// 10, nothing changes.
			foreach (float level in levels)
			{
				if (distance > level)
				{
					SetLOD(LOD);
					break;
				}
				--LOD;
			}
			
			yield return new WaitForSeconds(period);
		}
	}
}
