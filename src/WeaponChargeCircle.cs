/*
 * Places a charge circle on screen over the weapon's spawn point and sweeps its arc to show how
 * much of the weapon's delay has passed. All of this happens in LateUpdateForDelegate, which is
 * not a Unity message and runs only when something calls it.
 */
using UnityEngine;

public class WeaponChargeCircle : MonoBehaviour {

	[HideInInspector]
	public BaseWeapon weapon;
	public float degTh = 1.0f;

	BuildCircleMesh circleMesh;

	// Use this for initialization
	void Awake () {
		circleMesh = gameObject.GetComponent<BuildCircleMesh>();
	}
	
	// Use this for initialization
	void Start () {
	
	}

	void OnEnable()
	{
	}

	public void LateUpdateForDelegate()
	{
		if (weapon && Camera.main)
		{
			// offset
			Vector3 weaponPos = weapon.spawnPoint.position;
			weaponPos.y += 0.7f;

			Vector3 projPos = Camera.main.WorldToScreenPoint(weaponPos);
			Vector3 projPos2 = projPos;
			// Shifts the origin from the screen corner to the screen centre before mapping from
			// camera pixels to the UI's screen size.
			projPos2.x -= Camera.main.pixelWidth / 2;
			projPos2.y -= Camera.main.pixelHeight / 2;
			projPos2.z = 0;
			projPos2.x = MwUtil.RemapVal(projPos2.x, 0, Camera.main.pixelWidth, 0, UITools.Instance.ScreenWidth);
			projPos2.y = MwUtil.RemapVal(projPos2.y, 0, Camera.main.pixelHeight, 0, UITools.Instance.ScreenHeight);

			transform.localPosition = projPos2;

			// The arc grows as the delay ratio falls: a ratio of 0.25 maps 0.75 of the 0 to 1
			// range onto 0 to 360 degrees.
			float deg = MwUtil.RemapVal(1.0f - weapon.CurDelayRatio(), 0.0f, 1.0f, 0.0f, 360f);
			circleMesh.endAngle = deg;
		}
	}

	// Update is called once per frame
	void Update () {
	}
}
