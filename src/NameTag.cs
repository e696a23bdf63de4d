/*
 * Keeps an NGUI name tag over TargetObject each frame. Awake finds the child labels Label1 and
 * Label2, and Start writes Name into Label2, so Name must be set before the tag's first frame.
 */
using UnityEngine;

[AddComponentMenu("")]
public class NameTag : MonoBehaviour
{
	public string Name { get; set; }
	public GameObject TargetObject { get; set; }

	private Camera mMainCamera;
	private UILabel mLine1;
	private UILabel mLine2;

	void Awake()
	{
		UILabel[] labels = transform.GetComponentsInChildren<UILabel>(true);
		foreach (UILabel label in labels)
		{
			if (label.name == "Label1")
			{
				mLine1 = label;
			}
			else if (label.name == "Label2")
			{
				mLine2 = label;
			}
		}
	}

	void Start()
	{
		mMainCamera = Camera.main;
		mLine2.text = Name;
	}

	void LateUpdate()
	{
		if (TargetObject != null && mMainCamera != null)
		{
			Vector3 p = TargetObject.transform.position;

			Vector3 wp = mMainCamera.WorldToScreenPoint(p);
			if (wp.z > 0)
			{
			    // The center of the screen becomes the origin. A 1280-pixel camera with a
			    // 1920-wide UI turns screen x 960 into 320 and then 480.
			    wp.x -= mMainCamera.pixelWidth  / 2;
			    wp.y -= mMainCamera.pixelHeight / 2;
			    wp.z = 0;
			    
			    wp.x = MwUtil.RemapVal(wp.x, 0, mMainCamera.pixelWidth,  0, UITools.Instance.ScreenWidth);
			    wp.y = MwUtil.RemapVal(wp.y, 0, mMainCamera.pixelHeight, 0, UITools.Instance.ScreenHeight);
			    
			    transform.localPosition = wp;
			}
			else
			{
			    // When the target is behind the camera, the tag is moved far off screen.
			    transform.localPosition = new Vector3(-10000, -10000, 0);
			}
		}
	}
}
