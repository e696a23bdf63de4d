/*
 * Builds a full-screen black overlay at half opacity: a 32x32 black texture drawn through a
 * UITexture tinted to alpha 0.5, stretched to the camera view, with a widget collider on the same
 * object. Init creates the object, so it must run before SetActive.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIDimmer {
	private GameObject mDimmerObject;
	private Texture2D mDimmerTexture;
	public void Init(float depth=-75.0f)
	{
		mDimmerObject = new GameObject("CL Dimmer");
		mDimmerTexture = new Texture2D( 32, 32, TextureFormat.ARGB32, false );
		Color[] colors = new Color[1024];
		for( int i=0;i<colors.Length; ++i )
		{
			colors[i] = Color.black;
		}
		mDimmerTexture.SetPixels( colors );
		mDimmerTexture.filterMode = FilterMode.Bilinear;
		mDimmerTexture.Apply();
		
		// setup
		
		mUITexture = mDimmerObject.AddComponent<UITexture>();
		mUITexture.material = new Material( Shader.Find( "Unlit/Transparent Colored" ) );
		mUITexture.material.mainTexture = mDimmerTexture;
		mUITexture.color = new Color( 1f, 1f, 1f, 0.5f );
		
		UIStretch stretch = mDimmerObject.AddComponent<UIStretch>();
		stretch.style = UIStretch.Style.Both;
		
		mBoxCollider = NGUITools.AddWidgetCollider(mDimmerObject);
		Vector3 center = mBoxCollider.center;
		center.z = 0.0f;
		mBoxCollider.center = center;
		

		List<UIRoot> rootList = UIRoot.list;
		
		// With exactly one root, the dimmer goes under that root. With several, it goes under the
		// camera of the first root whose child camera is orthographic. With no roots it keeps no
		// parent.
		if (rootList.Count == 1)
		{
			mDimmerObject.transform.parent = rootList[0].gameObject.transform;
			stretch.uiCamera = rootList[0].gameObject.GetComponentInChildren<Camera>();
		}
		else if (rootList.Count > 1)
		{
			foreach (UIRoot root in rootList)
			{
				Camera camera = root.gameObject.GetComponentInChildren<Camera>();
				if (camera.orthographic)
				{
					mDimmerObject.transform.parent = camera.transform;
					stretch.uiCamera = camera;
					break;
				}
			}
		}
		// This is set after parenting so the z offset is local to the new parent; a parent change
		// made later would keep the world position instead.
		mDimmerObject.transform.localPosition = new Vector3(0.0f, 0.0f, depth);
	}
	
	private UITexture mUITexture;
	private BoxCollider mBoxCollider;
	
	public void SetActive(bool flag)
	{
		mDimmerObject.SetActive(flag);
	}
}
