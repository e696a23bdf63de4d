/*
 * Shows a list of mission rows under a header panel, with slide and fade animations.
 * UIMissionManager keeps a list of MissionDesc entries with the newest first, and builds row
 * objects from a template only while the list is shown. Each row carries a MissionIndex component
 * that links it back to its descriptor. Show, Hide, AddItem(s) and EraseItem change the list and
 * animate the rows together: rows below a change shift by LINE_HEIGHT, and rows that leave slide
 * right, fade out and are destroyed. ChangeAccomplishment updates the data and any visible row's
 * counter and colour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("IXTADOR Scripts/UI/Mission Manager")]
public class MissionIndex : MonoBehaviour
{
	/// <summary>
	/// Copied from MissionDesc.Index when a row is created; FindItemByIndex and EraseItem use it to
	/// find a row.
	/// </summary>
	public int index = -1;
}

public class MissionDesc
{
	public int Index {get; private set;}
	public string MissionName {get; private set;}
	public int Accomplishment {get; set;}
	public int AccomplishmentTarget {get; private set;}
	public bool IsShowAccomplishmentCounter { get; private set; }
	
	public MissionDesc()
	{
		// Uses the manager's next free index, so the manager must already exist. With an empty
		// list this gives 1.
		Index = UIMissionManager.Instance.GetLastFreeIndex();
		MissionName = string.Empty;
		Accomplishment = 0;
		AccomplishmentTarget = 1;
		IsShowAccomplishmentCounter = false;
	}
	
	public MissionDesc(int index, string missionName, int accomplishmentTarget = 1, bool bShowAccomplishmentCounter = false)
	{
		Index = index;
		MissionName = missionName;
		Accomplishment = 0;
		AccomplishmentTarget = accomplishmentTarget;
		IsShowAccomplishmentCounter = bShowAccomplishmentCounter;
	}
}

/// <summary>
/// The instance is assigned in Awake, so other components can use it from their own Start.
/// </summary>
public class UIMissionManager : MonoBehaviour
{
	private static UIMissionManager instance = null;
	private GameObject mGOMissionList = null;
	private GameObject mGOHeaderPanel = null;
	private Vector3 mHeaderPanelPos;
	private UIPanelAlphaEx mHeaderAlpha = null;
	private List<MissionDesc> mMissionDescList = new List<MissionDesc>();
	private bool mIsShow = false;
	
	/// <summary>
	/// Vertical spacing between rows; the first row sits at -LINE_HEIGHT below the list origin.
	/// </summary>
	public float LINE_HEIGHT = 24;
	
    void Awake () 
	{
		instance = this;
		
		mGOMissionList = MwUtil.FindChildRecursive(gameObject.transform, "MissionListPanel").gameObject;
		mGOHeaderPanel = MwUtil.FindChildRecursive(gameObject.transform, "MissionHeaderPanel").gameObject;
		mHeaderAlpha = mGOHeaderPanel.GetComponent<UIPanelAlphaEx>();
		if (mHeaderAlpha!=null)
		{
			// The header starts invisible; Show fades it in.
			mHeaderAlpha.alpha = 0;
		}
		
		// Rest position of the header; Show always animates back to this spot.
		mHeaderPanelPos = mGOHeaderPanel.transform.localPosition;
 	}
	
	public int MissionCount
	{
		get
		{
			return mMissionDescList.Count;
		}
	}
	
	/// <summary>
	/// Returns one more than the largest index in use; for indices 2 and 5 that is 6. Gaps left by
	/// erased missions are not reused.
	/// </summary>
	public int GetLastFreeIndex()
	{
		int maxIndex = 0;
		foreach (MissionDesc md in mMissionDescList)
		{
			if (md.Index > maxIndex)
			{
				maxIndex = md.Index;
			}
		}
		return maxIndex + 1;
	}
	
	public int GetIndexByMissionName(string missionName)
	{
		foreach (MissionDesc md in mMissionDescList)
		{
			if (md.MissionName == missionName)
			{
				return md.Index;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// The header rises from Screen.height/24 below its rest spot while fading in over 0.5 s. Then
	/// a row is built for each descriptor, top to bottom, with each entrance delayed 0.2 s more
	/// than the one before; the third row, for example, sits at y = -72 and starts after 0.6 s.
	/// </summary>
	public void Show()
	{
		if (!mIsShow)
		{
			float timeToShow = 0.5f;
			
			Vector3 targetPos = mHeaderPanelPos;
			Vector3 currentPos = targetPos;
			currentPos.y -= Screen.height/24f;
			mGOHeaderPanel.transform.localPosition = currentPos;
			
			iTween.MoveTo(mGOHeaderPanel, iTween.Hash(
			                                          "position", targetPos,
			                                          "islocal", true,
			                                          "time", timeToShow,
			                                          "easetype", iTween.EaseType.easeOutQuint));
			iTween.ValueTo(mGOHeaderPanel, iTween.Hash(
			            "from", (float)0.0, 
			            "to", (float)1.0,
			            "time", (float)timeToShow,
			            "onupdate", (Action<float>)((x) =>
							{
								mHeaderAlpha.alpha = x;
							}),
						"easetype", iTween.EaseType.easeOutQuint));	
			
			int indexItem = 1;
			foreach (MissionDesc md in mMissionDescList)
			{
				StartCoroutine(ShowItem(CreateMissionObject(md, new Vector3(0, indexItem*-LINE_HEIGHT)), 0.2f+(indexItem-1)*0.2f));
				indexItem++;
			}
			
			mIsShow = true;
		}
	}
	
	public void Hide()
	{
		if (mIsShow)
		{
			// Stopping pending ShowItem coroutines keeps rows from animating in after hiding has
			// begun. Rows that haven't appeared yet are still children at alpha 0, so the loop
			// below removes them too.
			StopAllCoroutines();
			mIsShow = false;
			
			float timeToShow = 0.5f;
			
			Vector3 headerPos = mGOHeaderPanel.transform.localPosition;
			
			// The header moves up from wherever it is now, not from its rest position.
			headerPos.y += Screen.height/24f;
			
			iTween.MoveTo(mGOHeaderPanel, iTween.Hash(
			                                          "position", headerPos,
			                                          "islocal", true,
			                                          "time", timeToShow,
			                                          "easetype", iTween.EaseType.easeOutQuint));
			iTween.ValueTo(mGOHeaderPanel, iTween.Hash(
			            "from", (float)1.0, 
			            "to", (float)0.0,
			            "time", (float)timeToShow,
			            "onupdate", (Action<float>)((x) =>
							{
								mHeaderAlpha.alpha = x;
							}),
						"easetype", iTween.EaseType.easeOutQuint));	
			
			// Each row slides right and fades over 0.2 s, then destroys itself. The descriptors
			// stay in the list, so a later Show rebuilds all rows.
			foreach (Transform trChild in mGOMissionList.transform)
			{
				timeToShow = 0.2f;
				
				Vector3 currentPos = trChild.localPosition;
				headerPos = currentPos;
				headerPos.x += Screen.height/24f;
				
				iTween.MoveTo(trChild.gameObject, iTween.Hash(
			                                          "position", headerPos,
			                                          "islocal", true,
			                                          "time", timeToShow,
			                                          "easetype", iTween.EaseType.easeOutQuint));
				
				UIPanelAlphaEx uiAlpha = trChild.GetComponent<UIPanelAlphaEx>();
				iTween.ValueTo(trChild.gameObject, iTween.Hash(
			            "from", (float)1.0, 
			            "to", (float)0.0,
			            "time", (float)timeToShow,
			            "onupdate", (Action<float>)((x) =>
							{
								uiAlpha.alpha = x;
							}),
						"oncomplete", (Action<float>)((x) =>
				            {
								Destroy(trChild.gameObject);
					        }),
						"easetype", iTween.EaseType.easeOutQuint));	
			}
		}
	}
	
	/// <summary>
	/// Hides first so the visible rows are animated away before the data they came from is dropped.
	/// </summary>
	public void Clear()
	{
		if (mIsShow)
		{
			Hide();
		}
		mMissionDescList.Clear();
	}
	
	/// <summary>
	/// Waits out the stagger delay, then moves the row Screen.height/24 to the right of its slot
	/// and slides it back while fading in over 0.5 s.
	/// </summary>
	private IEnumerator ShowItem(GameObject go, float delay = 0.0f)
	{	
		yield return new WaitForSeconds(delay);
		
		float timeToShow = 0.5f;
		
		Vector3 targetPos = go.transform.localPosition;
		Vector3 currentPos = targetPos;
		currentPos.x += Screen.height/24f;
		go.transform.localPosition = currentPos;
		
		iTween.MoveTo(go, iTween.Hash(
		                              "position", targetPos,
		                              "islocal", true,
		                              "time", timeToShow,
		                              "easetype", iTween.EaseType.easeOutQuint));
		
		UIPanelAlphaEx uiAlpha = go.GetComponent<UIPanelAlphaEx>();
		iTween.ValueTo(go, iTween.Hash(
		            "from", (float)0.0, 
		            "to", (float)1.0,
		            "time", (float)timeToShow,
		            "onupdate", (Action<float>)((x) =>
						{
							uiAlpha.alpha = x;
						}),
					"easetype", iTween.EaseType.easeOutQuint));	
	}
	
	private GameObject CreateMissionObject(MissionDesc desc, Vector3 position)
	{
		// A new row starts at alpha 0 so it stays hidden until ShowItem fades it in.
		GameObject goNewMissionObject = NGUITools.AddChild(mGOMissionList, Resources.Load("GUI/TableItems/MissionItem") as GameObject);
		MissionIndex missionIndexScript = goNewMissionObject.AddComponent<MissionIndex>();
		missionIndexScript.index = desc.Index;
		
		UIPanelAlphaEx uiAlpha = goNewMissionObject.GetComponent<UIPanelAlphaEx>();
		if (uiAlpha!=null)
		{
			uiAlpha.alpha = 0;
		}
		
		goNewMissionObject.transform.localPosition = position;
		
		UILabel uiNameLabel = MwUtil.FindChildRecursive(goNewMissionObject.transform, "LabelName").GetComponent<UILabel>();
		UILabel uiCountLabel = MwUtil.FindChildRecursive(goNewMissionObject.transform, "LabelCounter").GetComponent<UILabel>();
		
		uiNameLabel.text = desc.MissionName;
		// Missions that have reached their target are drawn grey.
		if (desc.Accomplishment >= desc.AccomplishmentTarget)
		{
			uiNameLabel.color = new Color(0.5f, 0.5f, 0.5f);
			uiCountLabel.color = new Color(0.5f, 0.5f, 0.5f);
		}	
		
		if((MaterialImpactManager.Instance != null) && (MaterialImpactManager.Instance.currentQuality == EffQuality.Low))
		{	
			UISprite spFrame = MwUtil.FindChildRecursive(goNewMissionObject.transform, "Frame").GetComponent<UISprite>();

			if (spFrame != null)
			{
				spFrame.spriteName = "white";
			}
			
		}
		
		// The counter reads like "3/5". The name label's line width is reduced by the counter's
		// printed width times its scale, so the name wraps before it reaches the counter.
		if (desc.IsShowAccomplishmentCounter)
		{
			uiCountLabel.text = desc.Accomplishment.ToString() + "/" + desc.AccomplishmentTarget.ToString();
			
			Vector2 sizeText = uiCountLabel.font.CalculatePrintedSize(uiCountLabel.text, uiCountLabel.supportEncoding, uiCountLabel.symbolStyle);
			float scaledTextWidth = sizeText.x * uiCountLabel.transform.localScale.x;
			uiNameLabel.lineWidth -= (int)scaledTextWidth;
		}
		else
		{
			uiCountLabel.text = string.Empty;
		}
		
		return goNewMissionObject;
	}
	
	public void AddItem(int index, string missionName, int accomplishmentTarget = 1, bool bShowAccomplishmentCounter = false)
	{		
		MissionDesc md = new MissionDesc(index, missionName, accomplishmentTarget, bShowAccomplishmentCounter);
		AddItem(md);
	}
	
	public void AddItem(MissionDesc desc)
	{
		// Newest missions go to the front of the list, matching the top slot in the visible list.
		mMissionDescList.Insert(0, desc);
		if (mIsShow)
		{
			// While shown, every existing row moves down one line to make room, and the new row
			// fades in at the top with no delay.
			foreach (Transform transChild in mGOMissionList.transform)
			{
				float timeToShow = 0.2f;
				
				Vector3 currentPos = transChild.transform.localPosition;
				Vector3 targetPos = currentPos;
				targetPos.y -= LINE_HEIGHT;
				
				iTween.MoveTo(transChild.gameObject, iTween.Hash(
			                                          "position", targetPos,
			                                          "islocal", true,
			                                          "time", timeToShow,
			                                          "easetype", iTween.EaseType.easeOutQuint));
			}
			
			StartCoroutine(ShowItem(CreateMissionObject(desc, new Vector3(0,-LINE_HEIGHT)), 0.0f));
		}
	}
	
	public void AddItems(List<MissionDesc> descs)
	{
		// The batch keeps its own order at the front of the list. Existing rows shift down by
		// LINE_HEIGHT times the batch size; for example, 3 new items move them down by 72.
		mMissionDescList.InsertRange(0, descs);
		
		if (mIsShow)
		{
			foreach (Transform transChild in mGOMissionList.transform)
			{
				float timeToShow = 0.2f;
				
				Vector3 currentPos = transChild.transform.localPosition;
				Vector3 targetPos = currentPos;
				targetPos.y -= LINE_HEIGHT * descs.Count;
				
				iTween.MoveTo(transChild.gameObject, iTween.Hash(
			                                          "position", targetPos,
			                                          "islocal", true,
			                                          "time", timeToShow,
			                                          "easetype", iTween.EaseType.easeOutQuint));
			}
			
			int indexItem = 1;
			foreach (MissionDesc md in descs)
			{
				StartCoroutine(ShowItem(CreateMissionObject(md, new Vector3(0, indexItem*-LINE_HEIGHT)), 0.2f+(indexItem-1)*0.2f));
				indexItem++;
			}
		}
	}
	
	/// <summary>
	/// The visible row, if any, slides out and is destroyed after its fade. Every other row
	/// positioned below it moves up one line. The descriptor is removed from the list whether or
	/// not the list is shown.
	/// </summary>
	public void EraseItem(int index)
	{
		if (mIsShow)
		{
			GameObject foundObject = FindItemByIndex(index);
			if (foundObject != null)
			{
				float timeToHide = 0.5f;
				
				Vector3 currentPos = foundObject.transform.localPosition;
				Vector3 targetPos = currentPos;
				targetPos.x += Screen.height/24f;
				
				iTween.MoveTo(foundObject, iTween.Hash(
			                                          "position", targetPos,
			                                          "islocal", true,
			                                          "time", timeToHide,
			                                          "easetype", iTween.EaseType.easeOutQuint));
				
				UIPanelAlphaEx uiAlpha = foundObject.GetComponent<UIPanelAlphaEx>();
				iTween.ValueTo(foundObject, iTween.Hash(
				            "from", (float)1.0, 
				            "to", (float)0.0,
				            "time", (float)timeToHide,
				            "onupdate", (Action<float>)((x) =>
								{
									uiAlpha.alpha = x;
								}),
							"oncomplete", (Action<float>)((x) =>
					            {
									Destroy(foundObject);
						        }),
							"easetype", iTween.EaseType.easeOutQuint));	
				
				// Rows whose y is lower than this one sit under it in the list; they are the only
				// ones moved up.
				float currentObjPosY = foundObject.transform.localPosition.y;
				
				foreach (Transform transChild in mGOMissionList.transform)
				{
					MissionIndex missionIndexScript = transChild.GetComponent<MissionIndex>();
					if (missionIndexScript != null)
					{
						if (missionIndexScript.index != index)
						{
							if (transChild.localPosition.y < currentObjPosY)
							{
								float timeToShow = 0.2f;
								
								Vector3 childPos = transChild.transform.localPosition;
								Vector3 childTargetPos = childPos;
								childTargetPos.y += LINE_HEIGHT;
								
								iTween.MoveTo(transChild.gameObject, iTween.Hash(
							                                          "position", childTargetPos,
							                                          "islocal", true,
							                                          "time", timeToShow,
							                                          "easetype", iTween.EaseType.easeOutQuint));
							}
						}
					}
				}
			}
		}
		
		// Only the first descriptor with this index is removed. The break is required because
		// changing the list during foreach would throw on the next step.
		foreach (MissionDesc md in mMissionDescList)
		{
			if (md.Index == index)
			{
				mMissionDescList.Remove(md);
				break;
			}
		}
	}

	/// <summary>
	/// Returns the first child row tagged with the index, or null. A row that is fading out is
	/// still found until it is destroyed.
	/// </summary>
	public GameObject FindItemByIndex(int index)
	{
		foreach (Transform transChild in mGOMissionList.transform)
		{
			MissionIndex missionIndexScript = transChild.GetComponent<MissionIndex>();
			if (missionIndexScript != null)
			{
				if (missionIndexScript.index == index)
				{
					return transChild.gameObject;
				}
			}
		}
		
		return null;
	}
	
	public void ChangeAccomplishment(int index, int accomplishment)
	{
		// The descriptor is updated even when no row is visible, so the next Show builds the row
		// with the new count.
		GameObject go = FindItemByIndex(index);	
		foreach (MissionDesc md in mMissionDescList)
		{
			if (md.Index == index)
			{
				md.Accomplishment = accomplishment;
				if (go == null)
				{
					break;
				}
				
				UILabel uiCounter = MwUtil.FindChildRecursive(go.transform, "LabelCounter").gameObject.GetComponent<UILabel>();
				if (md.IsShowAccomplishmentCounter)
				{
					uiCounter.text = md.Accomplishment.ToString() + "/" + md.AccomplishmentTarget.ToString();					
				}		
				
				// Greying happens here, but the name label's width is not recalculated as it is in
				// CreateMissionObject.
				if (md.Accomplishment >= md.AccomplishmentTarget)
				{
					UILabel uiLabel = MwUtil.FindChildRecursive(go.transform, "LabelName").gameObject.GetComponent<UILabel>();
					uiLabel.color = new Color(0.5f, 0.5f, 0.5f);
					uiCounter.color = new Color(0.5f, 0.5f, 0.5f);
				}	
				
				break;
			}
		}		
	}
	
	void Update () 
	{	
	}
	
	/// <summary>
	/// Logs when no instance exists but still returns null; MissionDesc's default constructor would
	/// then throw.
	/// </summary>
	public static UIMissionManager Instance
	{
		get
		{
			if (null == instance)
				Debug.Log("Failed to get UIMissionManager.Instance");
			
			return instance;
		}		
	}
}
