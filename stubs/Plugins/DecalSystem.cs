// Stand-in for the Edelweiss Decal System: projectors, decal meshes and the cutter take their calls (no
// geometry is cut or drawn); the decals component gets a child with a MeshRenderer on its first update;
// written for this project's build.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	public struct UVRectangle
	{
	}

	public class DecalProjector
	{
		public DecalProjector(Vector3 position, Quaternion rotation, Vector3 scale, float cullingAngle, float meshOffset, int uv1RectangleIndex, int uv2RectangleIndex) { }
	}

	public class DecalsMesh
	{
		public DecalsMesh() { }

		public void Initialize(DS_Decals decals) { }

		public void AddProjector(DecalProjector projector) { }

		public void Add(Mesh mesh, Matrix4x4 worldToLocalMatrix, Matrix4x4 localToWorldMatrix) { }

		public void OffsetActiveProjectorVertices() { }
	}

	public class DecalsMeshCutter
	{
		public DecalsMeshCutter() { }

		public void CutDecalsPlanes(DecalsMesh decalsMesh) { }
	}

	public class DecalsMeshRenderer
	{
		internal DecalsMeshRenderer(MeshRenderer renderer) { MeshRenderer = renderer; }

		public MeshRenderer MeshRenderer { get; }
	}

	public class DS_Decals : MonoBehaviour
	{
		public UVRectangle[] uvRectangles = new UVRectangle[0];
		[NonSerialized] readonly List<DecalsMeshRenderer> mRenderers = new List<DecalsMeshRenderer>();

		internal DS_Decals() { }

		public List<DecalsMeshRenderer> DecalsMeshRenderers { get { return mRenderers; } }

		// The first update makes the child that renders the decals.
		public void UpdateDecalsMeshes(DecalsMesh decalsMesh)
		{
			mRenderers.RemoveAll(r => r.MeshRenderer == null);
			if (mRenderers.Count > 0) return;
			var child = new GameObject("Decals Mesh Renderer");
			child.transform.parent = transform;
			child.transform.localPosition = Vector3.zero;
			child.transform.localRotation = Quaternion.identity;
			mRenderers.Add(new DecalsMeshRenderer(child.AddComponent<MeshRenderer>()));
		}
	}
}
