// Stand-in for the Edelweiss Decal System: projectors, decal meshes and the decals component keep what
// they are given (no geometry is cut or drawn); the decals component gets a child with a MeshRenderer
// on its first update; written for this project's build.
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
		internal readonly Vector3 position;
		internal readonly Quaternion rotation;
		internal readonly Vector3 scale;
		internal readonly float cullingAngle, meshOffset;
		internal readonly int uv1RectangleIndex, uv2RectangleIndex;

		public DecalProjector(Vector3 position, Quaternion rotation, Vector3 scale, float cullingAngle, float meshOffset, int uv1RectangleIndex, int uv2RectangleIndex)
		{
			this.position = position;
			this.rotation = rotation;
			this.scale = scale;
			this.cullingAngle = cullingAngle;
			this.meshOffset = meshOffset;
			this.uv1RectangleIndex = uv1RectangleIndex;
			this.uv2RectangleIndex = uv2RectangleIndex;
		}
	}

	public class DecalsMesh
	{
		internal DS_Decals decals;
		internal readonly List<DecalProjector> projectors = new List<DecalProjector>();
		internal readonly List<(Mesh mesh, Matrix4x4 worldToLocal, Matrix4x4 localToWorld)> meshes = new List<(Mesh, Matrix4x4, Matrix4x4)>();
		internal int cuts, offsets;

		public DecalsMesh() { }

		public void Initialize(DS_Decals decals)
		{
			this.decals = decals;
			projectors.Clear();
			meshes.Clear();
		}

		public void AddProjector(DecalProjector projector) { projectors.Add(projector); }

		public void Add(Mesh mesh, Matrix4x4 worldToLocalMatrix, Matrix4x4 localToWorldMatrix) { meshes.Add((mesh, worldToLocalMatrix, localToWorldMatrix)); }

		public void OffsetActiveProjectorVertices() { offsets++; }
	}

	public class DecalsMeshCutter
	{
		internal int cuts;

		public DecalsMeshCutter() { }

		public void CutDecalsPlanes(DecalsMesh decalsMesh)
		{
			cuts++;
			if (decalsMesh != null) decalsMesh.cuts++;
		}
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
		[NonSerialized] internal readonly List<DecalProjector> projectors = new List<DecalProjector>();

		internal DS_Decals() { }

		public List<DecalsMeshRenderer> DecalsMeshRenderers { get { return mRenderers; } }

		// Takes the projectors of the mesh; the first update makes the child that renders them.
		public void UpdateDecalsMeshes(DecalsMesh decalsMesh)
		{
			projectors.Clear();
			if (decalsMesh != null) projectors.AddRange(decalsMesh.projectors);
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
