/*
 * Leaves a decal on the non-terrain mesh below an explosion and makes it match that mesh's
 * lightmap. A singleton, found or created on demand, serves MakeDecal. Each call raycasts straight
 * down, instantiates the decals prefab and projects a randomly turned and sized box onto the hit
 * mesh through a shared DecalsMesh and cutter. It then copies the hit renderer's lightmap index
 * and tiling onto the decal renderer. The UV rectangle index advances after each decal, so
 * consecutive decals use different atlas cells.
 */
using UnityEngine;
using System.Collections.Generic;
using Edelweiss.DecalSystem;

public class ExplosionLightmapDecal : MonoBehaviour
{
    private static ExplosionLightmapDecal mInst;
    
    public GameObject decalsPrefab;
    public float decalProjectorOffset = 0.5f;
    public Vector3 decalProjectorScale = new Vector3(0.2f, 2.0f, 0.2f);
    public Vector3 decalProjectorScale2 = new Vector3(0.2f, 2.0f, 0.2f);
    public float cullingAngle = 90.0f;
    public float meshOffset = 0.001f;
    
    public static ExplosionLightmapDecal instance
    {
        get {
            // Looks for an instance in the scene first; only when none exists is a new object
            // created that survives scene loads.
            if ( mInst == null) {
                mInst = (ExplosionLightmapDecal) FindObjectOfType(typeof(ExplosionLightmapDecal));
                
                if ( mInst == null ) {
                    GameObject go = new GameObject("_ExplosionLightmapDecal");
                    DontDestroyOnLoad(go);
                    mInst = go.AddComponent<ExplosionLightmapDecal>();
                }
            }
            return mInst;
        }
    }
    
    void OnDestroy()
    {
        // Clears the static field only when this instance is the registered one, so destroying a
        // duplicate leaves the singleton in place.
        if ( mInst == this) {
            mInst = null;
        }
    }
    
	/// <summary>
	/// Index into uvRectangles used by the next decal.
	/// </summary>
	private int m_UVRectangleIndex = 7;
	private DecalsMesh m_DecalsMesh = null;
	private DecalsMeshCutter m_DecalsMeshCutter = null;
	private List<GameObject> m_DecalsInstances = new List<GameObject>();
	
	private void NextUVRectangleIndex(DS_Decals a_Decals)
	{
		m_UVRectangleIndex = m_UVRectangleIndex + 1;

		// Cycles from 7 up to the last rectangle and back to 7; with 10 rectangles, the order is
		// 7, 8, 9, 7, so lower rectangles are never used.
		if (m_UVRectangleIndex >= a_Decals.uvRectangles.Length)
			m_UVRectangleIndex = 7;
	}
	
	void Awake()
	{
		// Created in Awake, so MakeDecal works in the very frame the instance is made.
		m_DecalsMesh = new DecalsMesh();
		m_DecalsMeshCutter = new DecalsMeshCutter();
	}
	
	public void MakeDecal(Vector3 pos)
	{
		Ray ray = new Ray(pos, Vector3.down);
		RaycastHit raycastHit;

		// A miss, or a hit on a terrain collider, creates nothing.
		if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity) && raycastHit.collider as TerrainCollider == null)
		{
			if (m_DecalsInstances.Count >= 50)
			{
				Destroy(m_DecalsInstances[0]);
				m_DecalsInstances.RemoveAt(0);
			}

			GameObject go = Instantiate(decalsPrefab) as GameObject;
			m_DecalsInstances.Add(go);
			DS_Decals decals = go.GetComponentInChildren<DS_Decals>();
			
			m_DecalsMesh.Initialize(decals);

			// Backs the projector up from the hit point by decalProjectorOffset along the ray,
			// which is 0.5 units above it by default.
			Vector3 decalsPosition = raycastHit.point - decalProjectorOffset * ray.direction.normalized;
			Vector3 upDirection = Camera.main.transform.up;
			Vector3 forwardDirection = -Camera.main.transform.forward;
			Quaternion decalsMeshRotation = Quaternion.LookRotation(upDirection, forwardDirection);

			//분출 모양을 일직선으로 하드만점에 수직으로 
			decalsMeshRotation = Quaternion.Euler(0, Random.Range(0f, 360f), 0);
			
			MeshCollider meshCollider = raycastHit.collider.GetComponent<MeshCollider>();
			MeshFilter meshFilter = raycastHit.collider.GetComponent<MeshFilter>();
			MeshRenderer meshRenderer = raycastHit.collider.GetComponent<MeshRenderer>();

			if (meshCollider != null || meshFilter != null)
			{
				Mesh colliderMesh = null;
				
				if (meshCollider != null)
				{
					colliderMesh = meshCollider.sharedMesh;
				}
				else if (meshFilter != null)
				{
					colliderMesh = meshFilter.sharedMesh;
				}
				
				if (colliderMesh != null)
				{
					// Width and depth are picked between the two scale fields, while height is
					// fixed at 100 so the projection box extends far past the offset.
					Vector3 decalsScale = new Vector3(
						Random.Range(decalProjectorScale.x, decalProjectorScale2.x),
						100,
						Random.Range(decalProjectorScale.z, decalProjectorScale2.z));
						
					DecalProjector a_DecalsMeshProjector = new DecalProjector(decalsPosition, decalsMeshRotation, decalsScale, cullingAngle, meshOffset, m_UVRectangleIndex, m_UVRectangleIndex);

					m_DecalsMesh.AddProjector(a_DecalsMeshProjector);

					// Both transforms of the hit collider are passed so the decal system can map
					// the collider mesh between its local space and world space.
					Matrix4x4 _local2WorldMatrix = raycastHit.collider.transform.worldToLocalMatrix;
					Matrix4x4 worldMatrix = raycastHit.collider.transform.localToWorldMatrix;

					m_DecalsMesh.Add(colliderMesh, _local2WorldMatrix, worldMatrix);
					m_DecalsMeshCutter.CutDecalsPlanes(m_DecalsMesh);
					m_DecalsMesh.OffsetActiveProjectorVertices();
					decals.UpdateDecalsMeshes(m_DecalsMesh);

					// 추가된 부분
					if (meshRenderer != null)
					{
						decals.DecalsMeshRenderers[0].MeshRenderer.lightmapIndex = meshRenderer.lightmapIndex;
						// Together with the index above, the tiling and offset make the decal sample
						// the same lightmap region as the surface under it.
						decals.DecalsMeshRenderers[0].MeshRenderer.lightmapTilingOffset = meshRenderer.lightmapTilingOffset;
					}

					NextUVRectangleIndex(decals);
				}
			}
		}	
	}

	void Update()
	{
	}
}
