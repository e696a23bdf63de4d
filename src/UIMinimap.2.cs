/*
 * Draws a radar-style minimap around one entity marked as the player. Markers for tracked entities
 * are kept in a dictionary of body/arrow pairs: Start registers what MinimapManager already knows,
 * and later AddEntity and RemoveEntity calls keep the dictionary current. Each Update moves every
 * marker by its world offset from the player, switches far entities to an edge arrow, and turns
 * the marker layer with the main camera's yaw. A timer fires a fading, growing scan pulse on a
 * repeating cycle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("IXTADOR Scripts/UI/Mini Map")]
public class UIMinimap : MonoBehaviour
{
	/// <summary>
	/// Set in Start, not Awake, so Instance is null until this component's Start has run.
	/// </summary>
	private static UIMinimap instance = null;

    void Awake () 
	{	
	}

	// Use this for initialization
	void Start () 
	{
		instance = this;

		// The grid's half-width sets the drawable radius, shrunk to 95% so markers stay inside its
		// rim; for example, a grid scale of 200 gives 100, then 95.
		mMinimapObjsAnchor = MwUtil.FindChildRecursive( transform, "MinimapObjsAnchor").gameObject;
				
		mMinimapRadius =  0.0f;
		
		UISprite SpriteGrid = null;
		
		Transform a_trMinimapGrid = MwUtil.FindChildRecursive( transform, "MinimapGrid" );
		
		if (a_trMinimapGrid != null)
		{
			mMinimapRadius = a_trMinimapGrid.localScale.x  * 0.5f;
			mMinimapRadius *= 0.95f;
			
			// Markers are drawn one depth above the grid sprite so they render over it.
			SpriteGrid = a_trMinimapGrid.GetComponentsInChildren<UISprite>(true)[0];
			
			mObjDepth = SpriteGrid.depth + 1;
			
			mGOMinimapGrid = a_trMinimapGrid.gameObject;
			
		
		}
		mGOMinimapScan = MwUtil.FindChildRecursive( transform, "MinimapScanProxy").gameObject;
				
		// Entities registered before this UI existed are copied in here; AddEntity handles any
		// registered later.
		Dictionary<GameObject, int> entitis = MinimapManager.Instance.DicEntities;
		foreach(KeyValuePair<GameObject, int> _entity in entitis )
		{
			AddEntity(_entity.Key, _entity.Value);
		}
		
		// On low effect quality the sight and scan objects are removed. Setting mGOMinimapScan to
		// null makes ScanMinimap do nothing from then on.
		if((MaterialImpactManager.Instance != null) && (MaterialImpactManager.Instance.currentQuality == EffQuality.Low))
		{
			Transform a_trMinimapSight = MwUtil.FindChildRecursive( transform, "MinimapSight" );
	
			if( a_trMinimapSight != null )
			{
				Destroy( a_trMinimapSight.gameObject );
			}
			
			Destroy(mGOMinimapScan );
			
			mGOMinimapScan = null;
			
			if (SpriteGrid != null)
			{
				SpriteGrid.spriteName = "minimap_grid_opa";
			}
			
		}
	}
 	
		
	/// <summary>
	/// A negative info marks the entity as the player, which is drawn cyan and never gets an arrow.
	/// For 0, 1 and 2 the colour is white, red or green, and 2 also uses the rectangle template.
	/// Any other value is yellow. Adding an entity a second time reuses its markers and only
	/// restyles them.
	/// </summary>
	public void AddEntity(GameObject entity, int info)
	{
		string _atlasBodyName = "MinimapObj";
		Color _atlasColor = Color.white;
		switch (info)
		{
		case 0:
			_atlasColor = Color.white;
			break;
		case 1:
			_atlasColor = Color.red;
			break;
		case 2:
			_atlasColor = Color.green;
			_atlasBodyName = "MinimapObjRect";
			break;
		default:
			_atlasColor = Color.yellow;
			break;
		}
		
		GameObject _minimapobj = null;
		GameObject _arrowHead = null;

		if (mDicEntities.ContainsKey(entity) == false)
		{
			_minimapobj = NGUITools.AddChild(mMinimapObjsAnchor, Resources.Load("GUI/Templates/" + _atlasBodyName) as GameObject);
			_arrowHead = NGUITools.AddChild(mMinimapObjsAnchor, Resources.Load("GUI/Templates/MinimapObjArrow") as GameObject);
			mDicEntities.Add(entity, new MinimapObject(_minimapobj, _arrowHead));
		}
		else
		{
			_minimapobj = mDicEntities[entity].body;
			_arrowHead = mDicEntities[entity].arrow;
		}
		
		if (_minimapobj != null && _arrowHead != null)
		{
			if (info < 0)
			{
				// Update measures every other entity relative to this object, so nothing moves
				// until a negative info has been added.
				mGOPlayer = entity;
				_atlasColor = new Color(0.0f, 1.0f, 1.0f);
				NGUITools.SetActive(_arrowHead, false);
			}
		
			_minimapobj.transform.localScale = new Vector3(8.0f, 8.0f, _minimapobj.transform.localScale.z);
			
			UIWidget  _UIWidget = _minimapobj.GetComponentsInChildren<UIWidget>(true)[0];
			
			_UIWidget.color = _atlasColor;
			_UIWidget.depth = mObjDepth;

			
 			_arrowHead.transform.localScale = new Vector3(8.0f, 8.0f, _arrowHead.transform.localScale.z);
			
			UIWidget _UIWidget1 = _arrowHead.GetComponentsInChildren<UIWidget>(true)[0];
			
			_UIWidget1.color = _atlasColor;
			_UIWidget1.depth = mObjDepth;
		}   

	}
	
	/// <summary>
	/// Also clears the player reference, so tracking pauses until another negative info is added.
	/// </summary>
	public void RemoveEntity(GameObject entity)
	{
		MinimapObject om;
		
		if (mDicEntities.TryGetValue(entity, out om))
		{
			Destroy(om.body);
			Destroy(om.arrow);
		}
		
		if (entity == mGOPlayer) {
			mGOPlayer = null;
		}

		mDicEntities.Remove(entity);
	}
	
	/// <summary>
	/// Starts two parallel tweens over scanTime on the scan object. Its alpha fades from 1 to 0
	/// while its scale grows from 0.01 to 1.
	/// </summary>
	private void ScanMinimap()
	{
		if (mGOMinimapScan != null)
		{
			iTween.ValueTo(mGOMinimapScan, iTween.Hash(
			            "from", (float)1.0, 
			            "to", (float)0.0,
			            "time", (float)scanTime,
			            "onupdate", (Action<float>)((x) =>
							{
								mGOMinimapScan.GetComponent<UIPanelAlpha>().alpha = x;
							}),
						"easetype", iTween.EaseType.easeOutQuint));
			iTween.ValueTo(mGOMinimapScan, iTween.Hash(
			            "from", (float)0.01, 
			            "to", (float)1.0,
			            "time", (float)scanTime,
			            "onupdate", (Action<float>)((s) =>
							{
								mGOMinimapScan.transform.localScale = new Vector3(s, s, mGOMinimapScan.transform.localScale.z);
							}),
						"easetype", iTween.EaseType.easeOutQuint));
		}
	}
	
	void Update () 
	{
		if (mGOPlayer != null)
		{
			// Removal is deferred because the dictionary cannot change while it is being
			// enumerated.
			List<GameObject> deadEntities = new List<GameObject>();
			foreach (KeyValuePair<GameObject,MinimapObject> pair in mDicEntities)
			{
				// an entity destroyed without RemoveEntity is removed, markers and all, after the loop
				if (pair.Key == null)
				{
					deadEntities.Add(pair.Key);
					continue;
				}

				if (pair.Key != mGOPlayer)
				{
					GameObject _gameObj = null;
					Vector3 _distance = pair.Key.transform.position - mGOPlayer.transform.position;
					float _length = _distance.magnitude;
					// A far entity is clamped onto the Radius circle and shown as an arrow. For
					// example, an offset of (300, 0, 400) has length 500, and 220/500 scales it to
					// (132, 0, 176), so the arrow angle is -atan2(132, 176), or about -36.9
					// degrees.
					if (_length >= Radius)
					{
						_distance *= Radius / _length;
						NGUITools.SetActive(pair.Value.body, false);
						NGUITools.SetActive(pair.Value.arrow, true);
						_gameObj = pair.Value.arrow;
						
						_gameObj.transform.localEulerAngles = new Vector3(0.0f, 0.0f, -Mathf.Rad2Deg * Mathf.Atan2(_distance.x, _distance.z));
					}
					else
					{
						NGUITools.SetActive(pair.Value.body, true);
						NGUITools.SetActive(pair.Value.arrow, false);
						_gameObj = pair.Value.body;
					}

					// World X and Z offsets within plus or minus Radius are remapped onto plus or
					// minus the on-screen radius, so the map plane is the world's horizontal
					// plane.
					float _x = MwUtil.RemapVal( _distance.x, -Radius, Radius, -mMinimapRadius, mMinimapRadius);
					float _y = MwUtil.RemapVal( _distance.z, -Radius, Radius, -mMinimapRadius, mMinimapRadius);
					
					_gameObj.transform.localPosition = new Vector3(_x, _y, _gameObj.transform.localPosition.z);
				}
			}
			foreach (GameObject dead in deadEntities)
			{
				RemoveEntity(dead);
			}
			
			if( mGOMainCamera == null )
			{
				mGOMainCamera = Camera.main.gameObject;
			}
			
			if (mGOMainCamera != null)
			{	
				Vector3 _rot = mGOMainCamera.transform.rotation.eulerAngles;
				// Turning the marker layer by the camera's yaw keeps the map aligned with the view
				// direction.
				mMinimapObjsAnchor.transform.localEulerAngles = new Vector3(0.0f, 0.0f, _rot.y);
				if (rotateGrid) {
					mGOMinimapGrid.transform.localEulerAngles = new Vector3(0.0f, 0.0f, _rot.y);
				}
			}
		}
		
		// The scan period is pause plus pulse; with the defaults that is 2 + 2 = 4 seconds.
		// Subtracting the period instead of zeroing the timer keeps any overshoot, so the rhythm
		// doesn't drift. This timer also runs when there is no player.
		float interval = scanInterval + scanTime;
		
		mScanAccumTime += Time.deltaTime;
		
		if (mScanAccumTime >= interval) {
			mScanAccumTime -= interval;
			ScanMinimap();
		}
	}

	public bool rotateGrid = true;
	public float scanTime = 2.0f;
	public float scanInterval = 2.0f;
	
	private int mObjDepth = 0;
	
	private float mMinimapRadius = 0.0f;
	private float mScanAccumTime = 0.0f;
	
	/// <summary>
	/// World distance shown at the minimap edge; anything at least this far away becomes an arrow.
	/// </summary>
	public float  Radius = 220.0f;
	
	private GameObject mGOPlayer = null;
	private GameObject mMinimapObjsAnchor = null;
	private GameObject mGOMainCamera = null;
	private GameObject mGOMinimapScan = null;
	private GameObject mGOMinimapGrid = null;
	
	private Dictionary<GameObject, MinimapObject> mDicEntities = new Dictionary<GameObject, MinimapObject>();

	/// <summary>
	/// The two UI objects for one entity: the dot shown inside Radius and the arrow shown at the
	/// edge.
	/// </summary>
	private class MinimapObject
	{
		public GameObject body;
		public GameObject arrow;
		
		public MinimapObject(GameObject _body, GameObject _arrow)
		{
			body = _body;
			arrow = _arrow;
		}
	}
	
	/// <summary>
	/// Logs when nothing has been assigned yet but still returns null, so callers must check the
	/// result.
	/// </summary>
	public static UIMinimap Instance
	{
		get
		{
			if (null == instance)
				Debug.Log("Failed to get UIMinimap.Instance");
			
			return instance;
		}	
	}
}
