using UnityEngine;

public class rotateCircle : MonoBehaviour
{
	public float degTh = 1.0f;

	BuildCircleMesh circleMesh;
	float width;

	// Use this for initialization
	void Awake ()
	{
		circleMesh = gameObject.GetComponent<BuildCircleMesh>();
		width = circleMesh.circleWidth;
	}

	// Use this for initialization
	void Start ()
	{	
	}

	void OnEnable()
	{
		circleMesh.circleWidth = width * 14f;
	}

	// Update is called once per frame
	void Update ()
	{
		Quaternion r = Quaternion.Euler(0, 0, degTh * Time.deltaTime);
		transform.rotation *= r;

		if (circleMesh.circleWidth != width)
		{
			circleMesh.circleWidth = MwUtil.Approach(width, circleMesh.circleWidth, Time.deltaTime * 352);
			circleMesh.ForceRefreshMesh();
		}
	}
}
