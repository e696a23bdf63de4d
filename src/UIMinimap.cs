/*
 * Draws the minimap. AddEntity creates a marker sprite from a template under a clipped panel. Each
 * Update shifts the map sprite and the panel clip so the owner stays in view, then places every
 * marker from its entity's world position. It also shows or hides each marker by kind: party
 * member, other player, normal monster, boss, or lair for objects without CharacterInfo. The
 * visibility flags are read every frame. Instance is set in Awake and cleared in OnDestroy;
 * MinimapManager checks it before forwarding.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("MW Scripts/UI/Minimap")]
public class UIMinimap : MonoBehaviour
{
	GameObject mOwner;
	
	UISprite mMap;
	Dictionary<GameObject, UISprite> mDicEntities = new Dictionary<GameObject, UISprite>();
	UIPanel mPanelForCulling;
	bool mShowFriends = true;
	bool mShowNotFriends = true;
	bool mShowMonsters = true;
	bool mShowLairs = true;
	bool mShowBosses = true;
	public float MAP_MAX_WIDTH = 200f;
	public float MAP_MAX_HEIGHT = 200f;
	
	#region variables
	static private UIMinimap instance = null;
	
	public bool FriendsVisible
	{
		set { mShowFriends = value; }
		get { return this.mShowFriends; }
	}
	
	public bool NotFriendsVisible
	{
		set { mShowNotFriends = value; }
		get { return this.mShowNotFriends; }
	}
	
	public bool MonstersVisible
	{
		set { mShowMonsters = value; }
		get { return this.mShowMonsters; }
	}
	
	public bool LairsVisible
	{
		set { mShowLairs = value; }
		get { return this.mShowLairs; }
	}

	public bool BossesVisible
	{
		set { mShowBosses = value; }
		get { return this.mShowBosses; }
	}
	#endregion
	#region go functions
	
    void Awake()
    {
		instance = this;
		// Requires a UIWidgetHandler on the same object; its mOwner is the object the map follows.
		this.mOwner = this.GetComponent<UIWidgetHandler>().mOwner;
		
		this.mMap = MwUtil.FindChildRecursive(transform, "MapSprite").GetComponent<UISprite>();
		this.mPanelForCulling = MwUtil.FindChildRecursive(transform, "MapEntitiesPanel").GetComponent<UIPanel>();
		
		UpdateFromOptionChanged();
    }	
    void OnDestroy()
    {
		instance = null;
		
    }	

	#endregion
	#region public functions
	public void ClearAllEntities()
	{
		foreach( UISprite mark in mDicEntities.Values )
		{
			if( mark != null )
				Destroy(mark.gameObject);
		}
		mDicEntities.Clear();
	}
	
	public void AddEntity( GameObject entity, int type )
	{
		if( mDicEntities.ContainsKey(entity) )
		{
			// An existing marker only changes its sprite to the new type's texture name.
			mDicEntities[entity].spriteName = UITextureManager.OccupationTexNames[type];
			return;
		}
		
		GameObject goSprMark = Instantiate(Resources.Load("GUI/Templates/MinimapMark") as GameObject ) as GameObject;
		
		goSprMark.transform.parent = this.mPanelForCulling.transform;
		goSprMark.transform.localScale = Vector3.one;
		goSprMark.transform.localPosition = Vector3.forward * -6f;	// 위치를 기준으로 정렬 첫번째 값이 음수인 것이 앞에 출력되기 때문
		
		UISprite spr = goSprMark.GetComponent<UISprite>();
		
		spr.spriteName = UITextureManager.OccupationTexNames[type];
		
		// The final marker size is 20 by 20; this replaces the earlier unit scale.
		goSprMark.transform.localScale = new Vector3(20f, 20f, 1f);
		
		this.mDicEntities.Add(entity, spr);		
	}
	
	public void RemoveEntity( GameObject entity )
	{
		// the marker sprite is destroyed together with the entry
		UISprite mark;
		if( mDicEntities.TryGetValue(entity, out mark) && mark != null )
			Destroy(mark.gameObject);
		mDicEntities.Remove(entity);
	}
	#endregion
	#region private & protected functions
	#endregion
	#region event callback functions	
	#endregion
	#region callback functions of go(s) created
	#endregion
    void Update()
    {
		if( this.mOwner != null )
		{
			// The scene size scaled by MINI_MAP_SCALE, or 1600 by 900 when the stage reports no
			// size.
			Vector3 mapSize = new Vector3( (BaseStage.instance.sceneSize == Vector3.zero) ? 1600f : BaseStage.instance.sceneSize.x * DungeonPreferences.MINI_MAP_SCALE, 0f, (BaseStage.instance.sceneSize == Vector3.zero) ? 900f : BaseStage.instance.sceneSize.z * DungeonPreferences.MINI_MAP_SCALE );
			Vector3 playerPos = this.mOwner.transform.position;

			playerPos.x *= (DungeonPreferences.MINI_MAP_SCALE / 1f);
			playerPos.z *= (DungeonPreferences.MINI_MAP_SCALE / 1f);
			playerPos.y = 0f;

			// x and y are the owner's distance from the origin, as a fraction of the map size on
			// each axis.
			float x = Mathf.Abs( playerPos.x ) / ( mapSize.x );
			float y = Mathf.Abs( playerPos.z ) / ( mapSize.z );

			Vector3 size = new Vector3( MAP_MAX_WIDTH / x , MAP_MAX_HEIGHT / y, 0);

			// The map sprite only moves when both sizes, truncated to int, fall below the
			// maximums; otherwise it keeps its last position.
			if( (int)size.x < (int)MAP_MAX_WIDTH && (int)size.y < (int)MAP_MAX_HEIGHT )
			{
				Vector3 mapPos = this.mMap.transform.localPosition;
				Vector3 pos = Vector3.zero; 
				// Example with a map 1600 wide, MAP_MAX_WIDTH of 200 and a scaled owner x of 800:
				// pos.x is 100, and then -100 - 100 gives -200.
				pos.x = playerPos.x * (int)MAP_MAX_WIDTH / mapSize.x;
				pos.y = playerPos.z * (int)MAP_MAX_HEIGHT / mapSize.z;

				pos.x = -pos.x - ( mapSize.x  / 2 * (int)MAP_MAX_WIDTH / mapSize.x );
				pos.y = -pos.y + ( mapSize.z / 2 * (int)MAP_MAX_HEIGHT / mapSize.z );

				this.mMap.transform.localPosition = new Vector3( pos.x, pos.y, mapPos.z);	
			}
			
			// Moves the panel clip opposite to the map, so the clip window follows it.
			this.mPanelForCulling.clipOffset = new Vector2( -this.mMap.transform.localPosition.x, -this.mMap.transform.localPosition.y );
			
			List<GameObject> deadEntities = new List<GameObject>();
			foreach( KeyValuePair< GameObject, UISprite > kv in this.mDicEntities )
			{
				GameObject entity = kv.Key;
				UISprite mini = kv.Value;
				
				// Entities that have been destroyed lose their marker and are skipped.
				if( entity == null )
				{
					Destroy(mini.gameObject);
					deadEntities.Add(entity);
					continue;
				}
				
				Vector3 pos = entity.transform.position;
				
				CharacterInfo relatedPlayer = entity.GetComponent<CharacterInfo>();
				if( relatedPlayer != null )
				{
					CharacterControlBase comp = relatedPlayer.AttachedEntity.GetComponent<CharacterControlBase>();
					
					// 자신과 같은 파티인가?
					if( this.mOwner != null && !comp.IsMob )
					{
						CharacterControlBase compOwner = this.mOwner.GetComponent<CharacterControlBase>();
						
						if( compOwner != null )
						{
							bool isSameParty = compOwner.InSameGroup(comp);
							if(isSameParty == true)
							{
								this.mDicEntities[kv.Key].enabled = this.FriendsVisible;
							}
							else
							{
								this.mDicEntities[kv.Key].enabled = this.NotFriendsVisible;
							}
						}
					}
					// 몬스터인가 아닌가?
					if(comp.IsMob == true)
					{
						Monster monster = comp as Monster;
							
						if(monster.Type != 0)	// Boss
						{
							this.mDicEntities[kv.Key].enabled = this.BossesVisible;
						}
						else	// normal
						{
							this.mDicEntities[kv.Key].enabled = this.MonstersVisible;
						}
					}
					
				}
				else
				{
					// Entities without CharacterInfo are shown under the lairs flag.
					this.mDicEntities[kv.Key].enabled = this.LairsVisible;
				}
				x = Mathf.Abs(pos.x) / (mapSize.x);
				y = Mathf.Abs(pos.z) / (mapSize.z);
				
				// Scales the world position to map pixels with MINI_MAP_SCALE and the map ratio.
				// It then shifts x left and flips z upward by half the scaled extent.
				pos.x = pos.x * (DungeonPreferences.MINI_MAP_SCALE / 1f) * (int)MAP_MAX_WIDTH / mapSize.x;
				pos.z = pos.z * (DungeonPreferences.MINI_MAP_SCALE / 1f) * (int)MAP_MAX_HEIGHT / mapSize.z;

				pos.x = pos.x - ( mapSize.x * (DungeonPreferences.MINI_MAP_SCALE / 1f) / 2 * (int)MAP_MAX_WIDTH / mapSize.x );
				pos.z = -pos.z + ( mapSize.z *  (DungeonPreferences.MINI_MAP_SCALE / 1f) / 2 * (int)MAP_MAX_HEIGHT / mapSize.z );

				UISprite spr = mini.GetComponent<UISprite>();

				// z of -6 matches the depth set when the marker was created.
				spr.transform.localPosition = new Vector3(pos.x, pos.z, -6);
			}
			foreach( GameObject dead in deadEntities )
			{
				this.mDicEntities.Remove(dead);
			}
		}
    }

	#region properties	
	static public UIMinimap Instance
	{
		get
		{
			return instance;
		}
	}
	#endregion
}
