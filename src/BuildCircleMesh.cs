/*
 * Builds a flat ring arc in the object's XY plane: it starts at twelve o'clock and runs clockwise
 * through endAngle degrees (a negative angle runs the other way, 360 closes the ring), between
 * radius - circleWidth and radius. The vertices, uvs and triangles are rebuilt whenever endAngle
 * or circleWidth has changed (checked after the frame's updates, so WeaponChargeCircle only sets
 * endAngle), and at once by ForceRefreshMesh.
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
	
	private Vector3[] mVertices = new Vector3[0];
	private Vector2[] mUVs = new Vector2[0];
	private int[] mTriangles = new int[0];
	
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
		
		if (steps <= 0)
		{
			mVertices = new Vector3[0];
			mUVs = new Vector2[0];
			mTriangles = new int[0];
			return;
		}
		
		float outer = radius;
		float inner = Mathf.Clamp(radius - circleWidth, 0.0f, radius);
		
		mVertices = new Vector3[(steps + 1) * 2];
		mUVs = new Vector2[(steps + 1) * 2];
		mTriangles = new int[steps * 6];
		
		for (int i = 0; i <= steps; i++)
		{
			float t = (float)i / steps;
			
			// 12 o'clock is 90 degrees; a positive angle turns clockwise.
			float rad = (90.0f - angle * t) * Mathf.PI / 180.0f;
			float x = Mathf.Sin(rad + Mathf.PI * 0.5f);		// cos
			float y = Mathf.Sin(rad);
			
			mVertices[i * 2] = new Vector3(x * inner, y * inner, 0.0f);
			mVertices[i * 2 + 1] = new Vector3(x * outer, y * outer, 0.0f);
			mUVs[i * 2] = new Vector2(t, 0.0f);
			mUVs[i * 2 + 1] = new Vector2(t, 1.0f);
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
			
			mTriangles[n] = in0;
			mTriangles[n + 1] = clockwise ? out0 : out1;
			mTriangles[n + 2] = clockwise ? out1 : out0;
			mTriangles[n + 3] = in0;
			mTriangles[n + 4] = clockwise ? out1 : in1;
			mTriangles[n + 5] = clockwise ? in1 : out1;
		}
	}
}
