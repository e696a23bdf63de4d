/*
 * Each call to ProcessLockOnEntity rebuilds two target lists from the global entity list: entities
 * within sight distance whose projected center lands in the sight bounds, and the subset also
 * within aiming distance and inside a square lock-on box around the screen center. The lock-on
 * list is sorted nearest first, so GetTarget returns the closest locked target or null.
 * ChangeLockSize and SetZoomHUD set the box half-size in UI units and move the HUD lock-on texture
 * to match.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class PlayerSearchTarget : BaseSearchTarget
{
	[HideInInspector]
	public List<LockData> lockOnEntitySet  = new List<LockData>();
	public List<LockData> sightInEntitySet = new List<LockData>();
	
	int lockOnSize;
	float lockOnRatio;
	Camera mainCamera;

	public class LockData
	{
        public Transform gameObjectTransform;
		public Vector3 centerPos;
		public Vector3 centerPos2D;
		public Vector3 realCenterPos2D;
		public Vector3 bottomPos2D;
		public float dist;
	}
	
	/// <summary>
	/// Orders by ascending distance for List.Sort; a target 10 units away sorts before one 25 units
	/// away.
	/// </summary>
	public int Compare(LockData a, LockData b)
	{
		if( a.dist < b.dist ){
			return -1;
		}else if( a.dist > b.dist ){
			return 1;
		}else{
			return 0;
		}
	}
	
	public override Transform GetTarget()
	{
		if( lockOnEntitySet.Count > 0 )
		{
			return lockOnEntitySet[0].gameObjectTransform;
		}
		return null;
	}

   

	void Awake()
	{
		mainCamera = TrembleManager.instance.mainCamera;
	}

	/// <summary>
	/// The screen point is shifted so the screen center becomes 0,0, then remapped from camera
	/// pixels to UI units so it can be compared with lockOnSize, which is in UI units. Points
	/// behind the camera have negative z and are rejected.
	/// </summary>
	bool IsInsideLockOn(Vector3 pos)
	{
		if (pos.z < 0f)
		{
			return false;
		}
		// Move origin to center of screen.
		int px = (int)(pos.x - mainCamera.pixelWidth / 2f);
		int py = (int)(pos.y - mainCamera.pixelHeight / 2f);
		px = (int)MwUtil.RemapVal(px, -mainCamera.pixelWidth/2f, mainCamera.pixelWidth/2f, -UITools.Instance.ScreenWidth/2f, UITools.Instance.ScreenWidth/2f);
		py = (int)MwUtil.RemapVal(py, -mainCamera.pixelHeight/2f, mainCamera.pixelHeight/2f, -UITools.Instance.ScreenHeight/2f, UITools.Instance.ScreenHeight/2f);
		if (px < -lockOnSize || px > lockOnSize)
		{
			return false;
		}
		if (py > lockOnSize || py < -lockOnSize)
		{
			return false;
		}
		

		return true;
	}

	/// <summary>
	/// Unlike IsInsideLockOn, this stays in camera pixels and accepts offsets up to a full width or
	/// height from the center, after the same in-front check.
	/// </summary>
	bool IsInsideSight(Vector3 pos)
	{
		if (pos.z < 0f)
		{
			return false;
		}
		// Move origin to center of screen.
		int px = (int)(pos.x - mainCamera.pixelWidth / 2f);
		int py = (int)(pos.y - mainCamera.pixelHeight / 2f);
		int width = (int)mainCamera.pixelWidth;
		int height = (int)mainCamera.pixelHeight;

		if (px < -width || px > width)
		{
			return false;
		}
		if (py > height || py < -height)
		{
			return false;
		}
		return true;
	}
	
	
	public void ChangeLockSize(float size)
	{
		MwHUD mwHUD = mainCamera.gameObject.GetComponent<MwHUD>();

		// Size in 0..1 is remapped onto 0 up to 60% of half the UI height; lockOnRatio keeps the
		// size so SetZoomHUD can restore it.
		float height = UITools.Instance.ScreenHeight/2*0.6f;		
		lockOnSize = (int)MwUtil.RemapVal(size, 0, 1, 0, height);
		lockOnRatio = size;
		mwHUD.MoveLockOnTextureByScreen(lockOnSize);
	}
	
	public void SetZoomHUD(bool e)
	{
		if(e)
		{
			MwHUD mwHUD = mainCamera.gameObject.GetComponent<MwHUD>();
			
			float height = UITools.Instance.ScreenHeight/2*1.5f;	
			// While zoomed, the half-size becomes 1.5 times half the UI height, so the box reaches
			// past the top and bottom screen edges.
			lockOnSize = (int)MwUtil.RemapVal(1, 0, 1, 0, height);
			mwHUD.MoveLockOnTextureByScreen(lockOnSize);
		}else{
			ChangeLockSize(lockOnRatio);
		}
	}

	public void ProcessLockOnEntity()
	{
		// Both lists are rebuilt from scratch on each call, and the same LockData object can sit
		// in both.
		sightInEntitySet.Clear();
		lockOnEntitySet.Clear();
		
        List<MwEntityInfo> objList = MwEntityInfo.objList;
        foreach (MwEntityInfo entityInfo in objList)
		{
			if (entityInfo.isControlPlayer)
			{
				continue;
			}

			// Team 0 entities are skipped, along with the controlled player.
			if (entityInfo.team == 0)
			{
				continue;
			}

            Transform t = entityInfo.transform;
            float dist = Vector3.Distance(transform.position, t.position);
			if (dist > this.sightDistance)
			{
				continue;
			}

			Vector3 center = new Vector3();
			Vector3 center2D = new Vector3();
			Vector3 realCenter2D = new Vector3();
			Vector3 bottomCenter2D = new Vector3();
			
			center = MwUtil.MechCenterPos(t);

			Camera c = mainCamera;

			if (c != null)
			{
				center2D = c.WorldToScreenPoint(center);
				
				//Collider의 중앙
				Vector3 realCenter = t.collider.bounds.center;

				realCenter2D = c.WorldToScreenPoint(realCenter);
				
				// The bottom point drops from the collider center by the larger of its vertical
				// and horizontal extents.
				realCenter.y -= Mathf.Max(t.collider.bounds.extents.y, t.collider.bounds.extents.x);
				bottomCenter2D = c.WorldToScreenPoint(realCenter);

				if (IsInsideSight(center2D) == false)
				{
					continue;
				}
				else
				{
					LockData ld = new LockData();
					ld.gameObjectTransform = t;
					ld.centerPos = center;
					ld.centerPos2D = center2D;
					ld.realCenterPos2D = realCenter2D;
					ld.bottomPos2D = bottomCenter2D;
					ld.dist = dist;

					sightInEntitySet.Add(ld);

					// Entities past aimingDistance stay in the sight list but can't be locked.
					if (dist > this.aimingDistance)
					{
						continue;
					}

					if (IsInsideLockOn(center2D) == false)
					{
						continue;
					}

					lockOnEntitySet.Add(ld);
				}
			}
		}
		lockOnEntitySet.Sort(Compare);
	}

	void Update() {
	}
}
