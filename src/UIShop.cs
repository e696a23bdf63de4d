/*
 * Builds the shop list and drives purchases. Each OnClick*Part handler clears the table, fills it
 * through ItemManager with shop items of one part type, and asks the scene container to close the
 * preview panel. Clicking a row stores its SItemData as the selection, highlights only that row,
 * and forwards the selection by SendMessage to the scene container and the preview root.
 * OnClickBuy uses the selection to confirm a purchase, deduct gold, add the item to the inventory
 * and save. Awake and ClearList reset the selection to SItemData.none.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("MW Scripts/UI/Shop")]
public class UIShop : MonoBehaviour
{
	public GameObject sceneScriptContainer;
	public GameObject previewRoot;

	GameObject mGOUITable;
	UITable mTable;
	UIDraggablePanel mPanelDragger;

	/// <summary>
	/// Written by OnItemClick and read by OnClickBuy, and by AddItem to restore the highlight on a
	/// rebuilt row.
	/// </summary>
	SItemData mSelectedItemData;
	
	public AudioClip buySound;
	void Awake()
	{
		mGOUITable = gameObject.transform.Find("ShopTable").gameObject;
		mTable = mGOUITable.GetComponent<UITable>();
		mPanelDragger = gameObject.GetComponent<UIDraggablePanel>();
		
		mSelectedItemData = SItemData.none;	// None
	}
	
	/// <summary>
	/// Reads the SItemData that AddItem stored in the listener's parameter, so the cast depends on
	/// every row being built by AddItem.
	/// </summary>
	void OnItemClick(GameObject go)
	{
		UIEventListener eventListener = UIEventListener.Get(go);
		SItemData itemData = (SItemData)eventListener.parameter;
		mSelectedItemData = itemData;
		
		// Visits every row, including the clicked one, so only the clicked row keeps its border.
		UIEventListener[] listeners = mGOUITable.GetComponentsInChildren<UIEventListener>();
		foreach(var listener in listeners)
		{
			HighlightItem(listener.gameObject, listener.gameObject == go);
		}
		if(sceneScriptContainer != null)
		{
			sceneScriptContainer.SendMessage("OnSetupShopButtons");
			sceneScriptContainer.SendMessage("OnOpenPreviewPanel");
			sceneScriptContainer.SendMessage("OnRefreshDashboardWithPreview", mSelectedItemData);
		}
		
		if(previewRoot != null)
		{
			previewRoot.SendMessage("OnPreviewPart", mSelectedItemData);
		}
	}
	
	/// <summary>
	/// Shows or hides the row's child named "Border", and stops any iTween on the row before
	/// removing the highlight.
	/// </summary>
	void HighlightItem(GameObject go, bool flag)
	{
		if(!flag)
			StopFlickerItem(go);
		
		Transform trBorder = MwUtil.FindChildRecursive(go.transform, "Border");
		if (trBorder != null)
		{
			NGUITools.SetActive(trBorder.gameObject, flag);
		}
	}
	
	/// <summary>
	/// Tweens x linearly from 0 to time. Each update counts the whole flickerGap steps in x and
	/// shows the border on even counts. For example, with gap 0.2 and x = 0.5, the loop yields 0.3
	/// and then 0.1, so the count is 2 and the border is shown. On completion the border is left
	/// visible.
	/// </summary>
	void FlickerItem(GameObject go, float time, float flickerGap)
	{
		Transform trBorder = MwUtil.FindChildRecursive(go.transform, "Border");
		iTween.ValueTo(go, iTween.Hash("from", 0.0f, "to", time, "time", time, "onupdate", (Action<float>)((x) =>
        {
			if (trBorder != null)
			{
				int remainder = 0;
				while((x -= flickerGap) > 0.0f) remainder++;
				NGUITools.SetActive(trBorder.gameObject, remainder % 2 == 0);
			}
        }), "oncomplete", (Action<float>)((x) =>
        {
			if (trBorder != null)
			{
				NGUITools.SetActive(trBorder.gameObject, true);
			}
        }),
        "easetype", iTween.EaseType.linear
        ));	
	}
	
	void StopFlickerItem(GameObject go)
	{
		iTween.Stop(go);
	}
	
	/// <summary>
	/// Instantiates the ShopItem prefab under the table, fills its labels from the part info and
	/// wires its click handler.
	/// </summary>
	void AddItem(SItemData itemData)
	{
        BasePartInfo partInfo = ItemManager.Instance.GetItemByIndex(itemData.type, itemData.index);
		GameObject item = NGUITools.AddChild(mGOUITable, Resources.Load("GUI/TableItems/ShopItem") as GameObject);
		
		//attach draggable panel
		UIDragPanelContents[] contents = item.GetComponentsInChildren<UIDragPanelContents>(true);
		// Links the first drag component to the panel so that dragging a row scrolls the list.
		contents[0].draggablePanel = mPanelDragger;
		
		//field settings
		MwUtil.FindChildRecursive(item.transform, "Name").GetComponent<UILabel>().text = partInfo.partName;
		MwUtil.FindChildRecursive(item.transform, "Desc").GetComponent<UILabel>().text = string.Empty;
		// "N0" formats the price with digit grouping and no decimals, for example 12500 becomes "G
		// 12,500" under a culture that groups with commas.
		string strPrice = "G " + partInfo.price.ToString("N0");
		MwUtil.FindChildRecursive(item.transform, "Price").GetComponent<UILabel>().text = strPrice;
		UITexture bg = MwUtil.FindChildRecursive(item.transform, "Image").GetComponent<UITexture>();
		bg.mainTexture = Resources.Load("GUI/ItemImages/" + partInfo.imageName, typeof(Texture2D)) as Texture2D;
		
		// The local position is captured before the pivot change and written back afterwards, so
		// the image keeps its place.
		Vector3 v = bg.transform.localPosition;
		bg.pivot = UIWidget.Pivot.Left;
		bg.transform.localPosition = v;
		
		//event handler
		UIEventListener listener = UIEventListener.Get(item);
		listener.onClick = OnItemClick;
		listener.parameter = itemData;
		
		if(mSelectedItemData == itemData)
		{
			HighlightItem(item, true);
		}
		
		// Asks the table to lay out again now that a row has been added.
		mTable.repositionNow = true;
	}
	
	/// <summary>
	/// The key of each pair is used as the item index, and the part type is taken from T.
	/// </summary>
	public void AddItems<T>() where T:BasePartInfo
	{		
		List<KeyValuePair<int,BasePartInfo>> allItems = ItemManager.Instance.GetShopList<T>();
		
		foreach(var item in allItems)
		{
			SItemData itemData = new SItemData();
			itemData.type = SItemData.GetPartEnum<T>();
			itemData.index = item.Key;
			AddItem(itemData);
		}
		
		// Lays the table out immediately and returns the scroll panel to its start.
		mTable.Reposition();
		mPanelDragger.ResetPosition();
	}
	
	/// <summary>
	/// Also disables any SpringPanel on the panel so it stops moving the emptied list.
	/// </summary>
	public void ClearList()
	{
		mSelectedItemData = SItemData.none;
		
		MwUtil.DestroyAllChildren(mGOUITable.transform, false);
		SpringPanel springPanel = GetComponent<SpringPanel>();
		if(springPanel != null)
			springPanel.enabled = false;
	}
	
	/// <summary>
	/// Each category handler runs in the same order: clear the list, fill it, then close the
	/// preview panel.
	/// </summary>
	public void OnClickUpperPart()
	{
        ClearList();
        AddItems<HighPartInfo>();
		if(sceneScriptContainer != null)
			sceneScriptContainer.SendMessage("OnClosePreviewPanel", true);
	}
	
	public void OnClickLowerPart()
	{
        ClearList();
        AddItems<LowPartInfo>();
		if(sceneScriptContainer != null)
			sceneScriptContainer.SendMessage("OnClosePreviewPanel", true);
	}
	
	public void OnClickWeaponPart()
	{
        ClearList();
        AddItems<WeaponPartInfo>();
		if(sceneScriptContainer != null)
			sceneScriptContainer.SendMessage("OnClosePreviewPanel", true);
	}
	
	public void OnClickPowerPart()
	{
        ClearList();
        AddItems<PowerPartInfo>();
		if(sceneScriptContainer != null)
			sceneScriptContainer.SendMessage("OnClosePreviewPanel", true);
	}
	
	public void OnClickFCSPart()
	{
        ClearList();
        AddItems<FCSPartInfo>();
		if(sceneScriptContainer != null)
			sceneScriptContainer.SendMessage("OnClosePreviewPanel", true);
	}

	
	public void OnClickUtilPart()
	{
        ClearList();
        AddItems<UtilPartInfo>();
		if(sceneScriptContainer != null)
			sceneScriptContainer.SendMessage("OnClosePreviewPanel", true);
	}
	
	public void OnClickCloseShopPanel()
	{
		if(sceneScriptContainer != null)
			sceneScriptContainer.SendMessage("OnCloseShopPanel");
	}
	
	public void ClearPreviewPart()
	{
		if(previewRoot != null)
			previewRoot.SendMessage("OnClearPreviewPart");
	}

	/// <summary>
	/// Does nothing when the lookup returns null. Gold equal to the price is enough to buy, and
	/// gold changes only after the player answers yes.
	/// </summary>
	void OnClickBuy()
	{
        BasePartInfo part = ItemManager.Instance.GetItemByIndex(mSelectedItemData.type, mSelectedItemData.index);

        if (part != null)
        {
            if (SaveData.Instance.Gold >= part.price)
            {
                UIMessageBox.Show("NOTICE", string.Format(Localization.instance.Get("MSG_BUY_GOLD_ITEM_BODY"), part.price.ToString()), Localization.instance.Get("MSG_YES"), Localization.instance.Get("MSG_NO"), delegate(bool response)
                {
                    if (response)
                    {
                        NGUITools.PlaySound(buySound);

                        // The gold deduction and the inventory addition both happen before Save,
                        // so both are persisted together.
                        SaveData.Instance.Gold -= part.price;
                        SaveData.Instance.AddItemToInventory(mSelectedItemData.type, mSelectedItemData.index);
                        SaveData.Instance.Save();

                        if (sceneScriptContainer != null)
                            sceneScriptContainer.SendMessage("RefreshInfoPanel"); 
                    }
                });
            }
            else
            {
                UIMessageBox.Show("NOTICE", Localization.instance.Get("MSG_NOT_ENOUGH_GOLD_BODY"), "OK", delegate(bool response)
                {
                    return; 
                });
            }
        }
    }

    void Update()
	{
	}
}
