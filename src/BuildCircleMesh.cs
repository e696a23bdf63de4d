/*
 * Builds a flat ring arc in the object's XY plane: it starts at twelve o'clock and runs clockwise
 * through endAngle degrees (a negative angle runs the other way, 360 closes the ring), between
 * radius - circleWidth and radius, into the mesh of the object's MeshFilter. The vertices, uvs and
 * triangles are rebuilt whenever endAngle or circleWidth has changed (checked after the frame's
 * updates, so WeaponChargeCircle only sets endAngle), and at once by ForceRefreshMesh.
 */
using UnityEngine;

public class BuildCircleMesh : MonoBehaviour
{
	public float circleWidth = 4.0f;
	public float endAngle = 360.0f;		// degrees
	
	[SerializeField]
	private float radius = 32.0f;
	[SerializeField]
	private int segments = 64;			// segments of a full ring
	
	private float mBuiltEndAngle;
	private float mBuiltWidth;
	private bool mIsBuilt = false;
	
	void Awake()
	{
		ForceRefreshMesh();
	}
	
	void LateUpdate()
	{
		if (!mIsBuilt || mBuiltEndAngle != endAngle || mBuiltWidth != circleWidth)
		{
			ForceRefreshMesh();
		}
	}
	
	public void ForceRefreshMesh()
	{
		mIsBuilt = true;
		mBuiltEndAngle = endAngle;
		mBuiltWidth = circleWidth;
		
		float angle = Mathf.Clamp(endAngle, -360.0f, 360.0f);
		int steps = (int)Mathf.Ceil(Mathf.Abs(angle) / 360.0f * Mathf.Max(segments, 3));
		
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		if (steps <= 0)
		{
			return;
		}
		
		float outer = radius;
		float inner = Mathf.Clamp(radius - circleWidth, 0.0f, radius);
		
		Vector3[] vertices = new Vector3[(steps + 1) * 2];
		Vector2[] uvs = new Vector2[(steps + 1) * 2];
		int[] triangles = new int[steps * 6];
		
		for (int i = 0; i <= steps; i++)
		{
			float t = (float)i / steps;
			
			// 12 o'clock is 90 degrees; a positive angle turns clockwise.
			float rad = (90.0f - angle * t) * Mathf.PI / 180.0f;
			float x = Mathf.Sin(rad + Mathf.PI * 0.5f);		// cos
			float y = Mathf.Sin(rad);
			
			vertices[i * 2] = new Vector3(x * inner, y * inner, 0.0f);
			vertices[i * 2 + 1] = new Vector3(x * outer, y * outer, 0.0f);
			uvs[i * 2] = new Vector2(t, 0.0f);
			uvs[i * 2 + 1] = new Vector2(t, 1.0f);
		}
		
		// Clockwise as the camera (looking down +z) sees it; a negative angle flips the order.
		bool clockwise = angle > 0.0f;
		
		for (int i = 0; i < steps; i++)
		{
			int in0 = i * 2;
			int out0 = i * 2 + 1;
			int in1 = i * 2 + 2;
			int out1 = i * 2 + 3;
			int n = i * 6;
			
			triangles[n] = in0;
			triangles[n + 1] = clockwise ? out0 : out1;
			triangles[n + 2] = clockwise ? out1 : out0;
			triangles[n + 3] = in0;
			triangles[n + 4] = clockwise ? out1 : in1;
			triangles[n + 5] = clockwise ? in1 : out1;
		}
		
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;
	}
}
