//==========================================================
//	MwTrembleReceiver.cs
//==========================================================
using UnityEngine;

/// <summary>
/// LateUpdate runs after every Update, so this applies TrembleManager's shared offsets on top of
/// that frame's motion. It turns the rotation offset, as Euler angles, on world axes and adds the
/// translation to position. TrembleManager.instance must exist first.
/// </summary>
public class MwTrembleReceiver : MonoBehaviour {
	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}
	
	void LateUpdate()
	{
		Vector3 rotateResult = TrembleManager.instance.rotateResult;
		transform.rotation = Quaternion.Euler(rotateResult.x, rotateResult.y, rotateResult.z) * transform.rotation;

		Vector3 translateResult = TrembleManager.instance.translateResult;
		transform.position += translateResult;
	}
}
