/*
 * Builds a scrollable research tree from ItemManager's research tree, with one prefab per node
 * laid out on a grid by depth and leaf order, and draws connector lines and arrows back to each
 * node's parent. Each item's UIEventListener parameter holds its SimpleTreeNode, and every later
 * handler reads it back to reach the ResearchTreeItem. A click stores the item in mSelectedItem,
 * highlights it, informs the info panel and springs the tree panel toward it. The develop, buy and
 * cash handlers then act on that stored item after a confirmation dialog, spend XP, gold or cash
 * from SaveData, and save. Other objects are notified only through SendMessage on
 * sceneScriptContainer and researchInfoRoot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("MW Scripts/UI/Research")]
public class UIResearch : MonoBehaviour
{	
	/// <summary>
	/// Receives CloseResearchPanel, OnOpenResearchInfo and RefreshInfoPanel messages and is passed
	/// to the in-app store. When it is null those notifications are skipped.
	/// </summary>
	public GameObject sceneScriptContainer;		
	/// <summary>
	/// Receives OnResearchInfo, RefreshButtonAndCost and OnClearPreviewPart. The width of its
	/// ResearchInfoFrame child is used when centering a clicked item.
	/// </summary>
	public GameObject researchInfoRoot;

	/// <summary>
	/// Played when an item is developed, whether with XP or with cash. buySound is played on a gold
	/// purchase.
	/// </summary>
	public AudioClip devSound;
	public AudioClip buySound;
	
	/// <summary>
	/// The draggable panel on this object. Start hands it to every item's UIDragPanelContents so
	/// that dragging on an item scrolls the tree.
	/// </summary>
	private UIDraggablePanel mPanelDragger;

	/// <summary>
	/// These are the gaps between columns and rows in local units. The width also sizes the
	/// connector lines and the description label.
	/// </summary>
	private const float SPACE_BET_ITEMS_WIDTH = 40f;
	private const float SPACE_BET_ITEMS_HEIGHT = 54f;
	
	/// <summary>
	/// The item object clicked last. It is null before any click and after ClearSelectedItem, and
	/// the develop and buy handlers do nothing while it is null.
	/// </summary>
	private GameObject mSelectedItem;
	
	/// <summary>
	/// Parent of all item objects. Its direct children are scanned to find the object that belongs
	/// to a given tree node.
	/// </summary>
	private GameObject mGOResearchTreeRoot;
	private BoxCollider mColResearchTreeRoot;
	
	/// <summary>
	/// Cell size, copied from the first item's Frame scale and used for every item's position.
	/// </summary>
	private Vector2 mItemFrameSize;
	
	/// <summary>
	/// Caches the tree root, its first BoxCollider and the dragger before Start needs them.
	/// </summary>
	void Awake()
	{
		mGOResearchTreeRoot = MwUtil.FindChildRecursive(transform, "ResearchTreeRoot").gameObject;
		mColResearchTreeRoot = mGOResearchTreeRoot.GetComponentsInChildren<BoxCollider>(true)[0];
		mPanelDragger = gameObject.GetComponent<UIDraggablePanel>();
	}
	
	void Start()
	{
        if (MaterialImpactManager.Instance != null && MaterialImpactManager.Instance.currentQuality == EffQuality.Low)
        {
			Transform gofr = MwUtil.FindChildRecursive(transform, "ResearchFrameInner");
			if( gofr != null ) {
				Destroy(gofr.gameObject);
			}
		}
		// Stretches the frame for screens not 960 wide while keeping its margins. Example: a frame
		// scale x of 900 gives a margin of 60, so a 1136-wide screen gets 1076; an inner frame of
		// 880 keeps its 20 margin and becomes 1056.
		int uiWidth = UITools.Instance.ScreenWidth;
		if( uiWidth != 960 ) {
			Transform trResearchFrame = MwUtil.FindChildRecursive(transform, "ResearchFrame");
			if (trResearchFrame != null) {
				float addScaleWidth = 960f - trResearchFrame.localScale.x;
				float prevScaleWidth = trResearchFrame.localScale.x;
				trResearchFrame.localScale = new Vector3(uiWidth - addScaleWidth, trResearchFrame.localScale.y, trResearchFrame.localScale.z);

				Transform trResearchFrameInner = MwUtil.FindChildRecursive(transform, "ResearchFrameInner");
				if( trResearchFrameInner != null ) {
					float addScaleInnerWidth = prevScaleWidth - trResearchFrameInner.localScale.x;
					trResearchFrameInner.localScale = new Vector3(trResearchFrame.localScale.x - addScaleInnerWidth, trResearchFrameInner.localScale.y, trResearchFrameInner.localScale.z);
				}
				
				Transform trResearchTreePanel = MwUtil.FindChildRecursive(transform, "ResearchTreePanel");
				if( trResearchTreePanel != null ) {
					UIPanel uiResearchTreePanel = trResearchTreePanel.GetComponentsInChildren<UIPanel>(true)[0];
					// The clip width keeps its margin to the old frame width, and the tree root
					// moves to minus half the clip width so that items start at the clip's left
					// edge.
					float addResearchFarmeInnerWidth = prevScaleWidth - uiResearchTreePanel.clipRange.z;
					Vector4 newClip = uiResearchTreePanel.clipRange;
					newClip.z = trResearchFrame.localScale.x - addResearchFarmeInnerWidth;
					uiResearchTreePanel.clipRange = newClip;
					Vector3 pos = mGOResearchTreeRoot.transform.localPosition;
					pos.x = newClip.z / -2;
					mGOResearchTreeRoot.transform.localPosition = pos;
				}
			}
		}
		
		// numDepth0 counts the leaves placed so far and serves as the row index. itemNameOffsetX
		// and itemNameOffsetY track the furthest right and bottom extent of the items for the
		// collider.
		int numDepth0 = 0;
		bool firstItem = false;
		float itemNameOffsetY = 0f;
		float itemNameOffsetX = 0f;
		UISprite itemFrame = null;		
		// Depth-first top-down order creates a parent's object before its children, which the
		// connector search below needs. A node with children keeps the current row for its first
		// child. Example: root A with children B and C puts A and B on row 0 and C on row 1.
		foreach (SimpleTreeNode node in ItemManager.Instance.ResearchTree.Root.GetEnumerable(System.Collections.Generic.TreeTraversalType.DepthFirst, System.Collections.Generic.TreeTraversalDirection.TopDown)) {
			ResearchTreeItem item = (ResearchTreeItem)node.Value;
			
			GameObject go = NGUITools.AddChild(mGOResearchTreeRoot, (Resources.Load("GUI/TableItems/ResearchTreeItem") as GameObject));
			UIDragPanelContents childDrag0 = go.GetComponentsInChildren<UIDragPanelContents>(true)[0];
			childDrag0.draggablePanel = mPanelDragger;
			Vector3 pos = go.transform.localPosition;
			// Moves each item one unit forward in z. The grid placement below keeps this z.
			pos.z -= 1;
			go.transform.localPosition = pos;
			
			Transform goName = MwUtil.FindChildRecursive(go.transform, "Name");
			if (goName != null) {
				UILabel lblName = goName.GetComponentsInChildren<UILabel>(true)[0];
				lblName.text = item.Name;
			}
			
			Transform goFrame = MwUtil.FindChildRecursive(go.transform, "Frame");
			if (goFrame != null) {
				itemFrame = goFrame.GetComponent<UISprite>();
				if (item.Cash == 0) {
					itemFrame.spriteName = "research_bg1";
				} else {
					itemFrame.spriteName = "research_bg2";
				}
			}
			
			string itemType = string.Empty;
			// Only the first entry of item.Items decides the label, and any type other than the
			// four listed is shown as BODY.
			switch (item.Items[0].type)
			{
				case SItemData.PART_TYPE.WEAPON:
					itemType = "WEAPON";
					break;
				case SItemData.PART_TYPE.POWER:
					itemType = "POWER";
					break;
				case SItemData.PART_TYPE.FCS:
					itemType = "FCS";
					break;
				case SItemData.PART_TYPE.UTIL:
					itemType = "UTILITY";
					break;
				default:    // body
					itemType = "BODY";
					break;
			}			
			
			// part name
			Transform goPart = MwUtil.FindChildRecursive(go.transform, "Part");
			UILabel lblPart = goPart.GetComponentsInChildren<UILabel>(true)[0];
			lblPart.text = itemType;
			
            // image
			BasePartInfo data = ItemManager.Instance.GetItemByIndex(item.Items[0].type, item.Items[0].index);
			if (data != null)
			{
                string strImage = data.imageName;
                bool isBodyImage = false;

                // Body images drop everything from the last "_h" onward, so "abc_h1" loads "abc".
                if (itemType == "BODY") {
                    int cutPos = strImage.LastIndexOf("_h");
                    strImage = strImage.Remove(cutPos);
                    isBodyImage = true;
                }
				
				Transform goImage = MwUtil.FindChildRecursive(go.transform, "Image");
				UITexture itemImage = goImage.GetComponentsInChildren<UITexture>(true)[0];
				itemImage.mainTexture = (Resources.Load("GUI/ItemImages/" + strImage, typeof(Texture2D)) as Texture2D);
				// The texture is first set to its native size, then shrunk to 0.7, or 0.9 for body
				// images.
				itemImage.MakePixelPerfect();							
				float scaleValue = 0.7f;
                if( isBodyImage ) {
                    scaleValue = 0.9f;
                }
				itemImage.transform.localScale *= scaleValue;
			}
			
			// Research add itme click event
			UIEventListener gol = UIEventListener.Get(go);
			gol.onClick = OnItemClick;
			gol.parameter = node;
			
			HighlightItem(go,false);
			
			RefreshResearchItemInfo(go);
			
			// The first item's frame sets the cell size, and it must be read before the first
			// position is computed.
			if (!firstItem) {
				mItemFrameSize = new Vector2(goFrame.localScale.x, goFrame.localScale.y);
				firstItem = true;
			}
			
			// Example: with a 200x100 frame the steps are 240 and 154. Depth 2 on row 1 gives
			// (480, -154), and adding the half-frame offset gives (580, -204), which is the item's
			// center.
			float posX = node.Depth * (mItemFrameSize.x + SPACE_BET_ITEMS_WIDTH);
			float posY = numDepth0 * -(mItemFrameSize.y + SPACE_BET_ITEMS_HEIGHT);
			
			Vector3 oldPos = go.transform.localPosition;
			Vector3 calcPos = new Vector3(posX, posY, oldPos.z);
			calcPos.x += mItemFrameSize.x/2;
			calcPos.y -= mItemFrameSize.y/2;
			go.transform.localPosition = calcPos;
			
			// Right edge 580+100=680 and bottom extent 204+50=254 in the example. These maxima
			// size the collider after the loop.
			float itemSize = calcPos.x+mItemFrameSize.x/2;
			if (itemSize > itemNameOffsetX) {
				itemNameOffsetX = itemSize;
			}
			itemSize = -(calcPos.y-mItemFrameSize.y/2);
			if (itemSize > itemNameOffsetY)
			{
				itemNameOffsetY = itemSize;
			}
			
			// A row advances only after a leaf, so the next branch starts below.
			if (node.Children.Count == 0) {
				numDepth0++;
			}
			
			Transform goDesc = MwUtil.FindChildRecursive(go.transform, "Desc");
			if (goDesc != null)
			{
				UILabel lblDesc = goDesc.GetComponentsInChildren<UILabel>(true)[0];
				// The description may wrap across one column step minus 4 (236 for a 200-wide
				// frame).
				lblDesc.lineWidth = (int)(mItemFrameSize.x + SPACE_BET_ITEMS_WIDTH) - 4;
			}
            
			// add arrow item
			if (node.Parent != null) {
				
				// Searches the objects created so far for the one holding the parent node. Cash
				// items get no connector at all.
				foreach (Transform tr in mGOResearchTreeRoot.transform) {
					if (item.Cash > 0) {
						break;   // MC아이템은 연결하지않는다
					}
					
					UIEventListener coml = UIEventListener.Get(tr.gameObject);
					SimpleTreeNode prevNode = (SimpleTreeNode)coml.parameter;
					if (prevNode == node.Parent) {
						ResearchTreeItem prevItem = (ResearchTreeItem)prevNode.Value;					
						// Connectors are light when the parent is developed and dark otherwise.
						// The colour is set only here.
						Color spbg = new Color(0.75f, 0.75f, 0.75f);
						if (!prevItem.IsDeveloped) {
							spbg = new Color(0.25f, 0.25f, 0.25f);
						}
						
						// On the parent's row, a single 40-wide line fills the gap and is centered
						// halfway between the two frames.
						if (tr.localPosition.y == go.transform.localPosition.y) {
							UISprite separator = NGUITools.AddWidget<UISprite>(go);
							separator.atlas = itemFrame.atlas;
							separator.type = UISprite.Type.Sliced;
							separator.spriteName = "white4x4";
							separator.color = spbg;
							separator.transform.localPosition = new Vector3(-(mItemFrameSize.x+SPACE_BET_ITEMS_WIDTH)/2, 0);
							separator.transform.localScale = new Vector3(SPACE_BET_ITEMS_WIDTH, 2, separator.transform.localScale.z);							
						} else {
							// 가로. 기존 아이템 반만큼
							UISprite separatorX = NGUITools.AddWidget<UISprite>(go);
							separatorX.atlas = itemFrame.atlas;
							separatorX.type = UISprite.Type.Sliced;
							separatorX.spriteName = "white4x4";
							separatorX.color = spbg;
							separatorX.transform.localPosition = new Vector3(-mItemFrameSize.x/2 - SPACE_BET_ITEMS_WIDTH/4, 0);
							separatorX.transform.localScale = new Vector3(SPACE_BET_ITEMS_WIDTH/2, 2, separatorX.transform.localScale.z);
							
							// 세로
							UISprite separatorY = NGUITools.AddWidget<UISprite>(go);
							separatorY.atlas = itemFrame.atlas;
							separatorY.type = UISprite.Type.Sliced;
							separatorY.spriteName = "white4x4";
							separatorY.color = spbg;
							// Otherwise a half-gap horizontal stub sits in the right half of the
							// gap, and a vertical line in the gap's middle rises from this item's
							// center by the row distance to reach the parent's row.
							float sepHeight = Mathf.Abs(tr.localPosition.y - go.transform.localPosition.y);
							separatorY.transform.localPosition = new Vector3(-(mItemFrameSize.x+SPACE_BET_ITEMS_WIDTH)/2, sepHeight/2, 0);
							separatorY.transform.localScale = new Vector3(2, sepHeight, separatorY.transform.localScale.z);
						}
						
						UISprite arrow = NGUITools.AddWidget<UISprite>(go);
						arrow.atlas = itemFrame.atlas;
						arrow.type = UISprite.Type.Sliced;
						arrow.spriteName = "2pline_arrow";
						arrow.color = spbg;
						// The arrow is placed flush against the item's left edge and scaled to the
						// sprite's outer size.
						arrow.transform.localPosition = new Vector3(-(mItemFrameSize.x+arrow.GetAtlasSprite().outer.width)/2, 0);
						arrow.transform.localScale = new Vector3(arrow.GetAtlasSprite().outer.width, arrow.GetAtlasSprite().outer.height, arrow.transform.localScale.z);
                        
						break;
					}
				}
			}
		}
		// The collider only grows. Its center is set to half the extent so that it covers x from 0
		// to the right edge and y from 0 down to the bottom, e.g. 680 wide centered at 340.
		if (mColResearchTreeRoot.size.x < itemNameOffsetX) {
			mColResearchTreeRoot.size = new Vector3(itemNameOffsetX, mColResearchTreeRoot.size.y, mColResearchTreeRoot.size.z);
			mColResearchTreeRoot.center = new Vector3(itemNameOffsetX/2, mColResearchTreeRoot.center.y, mColResearchTreeRoot.center.z);
		}
		if (mColResearchTreeRoot.size.y < itemNameOffsetY) {
			mColResearchTreeRoot.size = new Vector3(mColResearchTreeRoot.size.x, itemNameOffsetY, mColResearchTreeRoot.size.z);
			mColResearchTreeRoot.center = new Vector3(mColResearchTreeRoot.center.x, -itemNameOffsetY/2, mColResearchTreeRoot.center.z);
		}
	}
	
	/// <summary>
	/// Unhighlights and forgets the selection, then pulls the tree panel back inside its bounds.
	/// </summary>
	private void ClearSelectedItem()
	{
		if (mSelectedItem != null) {
			HighlightItem(mSelectedItem,false);
			mSelectedItem = null;
		}
		
		OnRestrictWithinPanel();
	}
	
	//
	// UI messages
	//
	void OnClickCloseResearchPanel()
	{
		ClearSelectedItem();	
		
		if (sceneScriptContainer != null) {
			sceneScriptContainer.SendMessage("CloseResearchPanel");
		}
	}
	
	/// <summary>
	/// Turns the border on for the clicked object only, across every listener under the tree root.
	/// </summary>
	void OnItemClick(GameObject go)
	{
		mSelectedItem = go;
		
		UIEventListener[] uels = mGOResearchTreeRoot.GetComponentsInChildren<UIEventListener>(true);
		foreach (UIEventListener uel in uels) {
			HighlightItem(uel.gameObject,(uel.gameObject == go));
		}
		
		UIEventListener goEL = UIEventListener.Get(go);
		SimpleTreeNode node = (SimpleTreeNode)goEL.parameter;
		ResearchTreeItem item = (ResearchTreeItem)node.Value;
		
		if (sceneScriptContainer != null)
			sceneScriptContainer.SendMessage("OnOpenResearchInfo");
		
		if (researchInfoRoot != null) {
			researchInfoRoot.SendMessage("OnResearchInfo", item);
			
			Transform trResearchInfoFrame = MwUtil.FindChildRecursive(researchInfoRoot.transform, "ResearchInfoFrame");
			Transform trResearchTreePanel = MwUtil.FindChildRecursive(transform, "ResearchTreePanel");
			UIPanel uiResearchTreePanel = trResearchTreePanel.GetComponentsInChildren<UIPanel>(true)[0];
			
			// Target x is minus the item's x plus half of the screen width not taken by the info
			// frame. Example: item x 580, screen 960, frame 400 gives -580+280 = -300. SpringPanel
			// then animates there at strength 8, keeping y and z.
			Vector3 newPosition = new Vector3(-go.transform.localPosition.x + (UITools.Instance.ScreenWidth - trResearchInfoFrame.localScale.x)/2, trResearchTreePanel.localPosition.y, trResearchTreePanel.localPosition.z);
			SpringPanel.Begin(trResearchTreePanel.gameObject, newPosition, 8f);
		}
	}
	
	/// <summary>
	/// Looks up the tree panel by name and asks its draggable panel to return within its bounds.
	/// </summary>
	void OnRestrictWithinPanel()
	{
		Transform trResearchTreePanel = MwUtil.FindChildRecursive(transform, "ResearchTreePanel");
		if (trResearchTreePanel != null) {
			UIDraggablePanel uiDraggablePanel = trResearchTreePanel.GetComponent<UIDraggablePanel>();
			if (uiDraggablePanel != null) {
				uiDraggablePanel.RestrictWithinBounds(false);
			}
		}
	}
	
	/// <summary>
	/// XP development of the selection. It acts only on non-root nodes with a positive Points cost
	/// whose parent is developed; otherwise it does nothing or shows the prerequisite notice naming
	/// the parent.
	/// </summary>
	private void OnClickDevelop()
	{
		if (mSelectedItem != null) {
			UIEventListener goEL = UIEventListener.Get(mSelectedItem);
			SimpleTreeNode node = (SimpleTreeNode)goEL.parameter;
			if (node.Parent != null) {
				ResearchTreeItem parentItem = (ResearchTreeItem)node.Parent.Value;
				if (parentItem.IsDeveloped) {
					ResearchTreeItem item = (ResearchTreeItem)node.Value;
					if (item.Points > 0) {
						// If the player lacks the points, the dialog offers the in-app store
						// instead.
						if (item.Points <= SaveData.Instance.Points) {
							UIMessageBox.Show("NOTICE", Localization.instance.Get("MSG_RESEARCH_BODY"), Localization.instance.Get("MSG_YES"), Localization.instance.Get("MSG_NO"),
								delegate(bool response) {
									if (response)
									{
										NGUITools.PlaySound(devSound);

										// Points are deducted and every part of the item is
										// unlocked in the shop before the visuals are refreshed.
										SaveData.Instance.Points -= item.Points;
										item.IsDeveloped = true;
										foreach (SItemData sid in item.Items) {
											ItemManager.Instance.AddItemToShopList(sid.type, sid.index);
										}					
										RefreshResearchItemInfo(mSelectedItem);
										// Each child is refreshed because whether it can be
										// handled depends on this parent being developed. The
										// inner loop finds the child's object by comparing nodes.
										foreach (SimpleTreeNode childNode in node.Children) {
											foreach (Transform tr in mGOResearchTreeRoot.transform) {
												UIEventListener coml = UIEventListener.Get(tr.gameObject);
												SimpleTreeNode comNode = (SimpleTreeNode)coml.parameter;
												if (comNode == childNode) {
													RefreshResearchItemInfo(tr.gameObject);
													break;
												}
											}
										}
										
										// The game is saved before the panels are told to refresh.
										// The info panel switches to the CanBuy state.
										SaveData.Instance.Save();
										if (sceneScriptContainer != null) {
											sceneScriptContainer.SendMessage("RefreshInfoPanel");
										}
										
										if (researchInfoRoot != null) {
											researchInfoRoot.SendMessage("RefreshButtonAndCost", UIResearchInfo.ResearchState.CanBuy);
										}
										
										// Reports the research achievement once all parts are
										// developed; the result is not used.
										if (ItemManager.Instance.IsDevelopedAllParts()) {
											if (SocialManager.Instance.ReportProgress("MW3_DIR_RESEARCH", 100)) {
											}
										}
									}
								}
							);
						} else {
							UIMessageBox.Show(Localization.instance.Get("MSG_NOT_ENOUGH_XP_TITLE"), Localization.instance.Get("MSG_NOT_ENOUGH_XP_BODY"), Localization.instance.Get("MSG_YES"), Localization.instance.Get("MSG_NO"), 
								delegate(bool response) {
									if (response)
									{
										UIInAppStore.Instance.Show(sceneScriptContainer);
									}
								}
							);
						}
					}
				} else {
					UIMessageBox.Show("NOTICE", string.Format(Localization.instance.Get("MSG_RESEARCH_PREREQUISITE_BODY"), parentItem.Name), "OK", 
						delegate(bool response) {
							if (response) {
							}
						}
					);
				}
			}
		}
	}
	
	/// <summary>
	/// Gold purchase of a developed item. The price is the sum of each part's price, skipping parts
	/// not found; for parts of 1200 and 800 the charge is 2000.
	/// </summary>
	private void OnClickBuy()
	{
		if (mSelectedItem != null) {
			UIEventListener goEL = UIEventListener.Get(mSelectedItem);
			SimpleTreeNode node = (SimpleTreeNode)goEL.parameter;
			ResearchTreeItem item = (ResearchTreeItem)node.Value;
			if (item.IsDeveloped) {
				int price = 0;
				foreach (SItemData sid in item.Items) {
					BasePartInfo eib = ItemManager.Instance.GetItemByIndex(sid.type, sid.index);
					if (eib != null) {
						price += eib.price;
					}
				}
				
				if (price <= SaveData.Instance.Gold) {
					UIMessageBox.Show("NOTICE", string.Format(Localization.instance.Get("MSG_BUY_GOLD_ITEM_BODY"), price.ToString()), Localization.instance.Get("MSG_YES"), Localization.instance.Get("MSG_NO"), 
						delegate(bool response) {
							if (response) {
								NGUITools.PlaySound(buySound);
								// Gold is deducted and every part is added to the inventory, then
								// the game is saved.
								SaveData.Instance.Gold -= price;
								foreach (SItemData sid in item.Items) {
									SaveData.Instance.AddItemToInventory(sid.type, sid.index);
								}

								SaveData.Instance.Save();
								if (sceneScriptContainer != null) {
									sceneScriptContainer.SendMessage("RefreshInfoPanel");
								}
							}
						}
					);							
				} else {
					UIMessageBox.Show("NOTICE", Localization.instance.Get("MSG_NOT_ENOUGH_GOLD_BODY"), "OK", 
						delegate(bool response) {
							if (response) {
							}
						}
					);							
				}
			}
		}
	}
	
	/// <summary>
	/// Cash purchase for non-root items with a positive Cash cost. It develops the item and both
	/// unlocks and grants every part in one step.
	/// </summary>
	private void OnClickDevelopAndBuyAtStore()
	{
		if (mSelectedItem != null) {
			UIEventListener goEL = UIEventListener.Get(mSelectedItem);
			SimpleTreeNode node = (SimpleTreeNode)goEL.parameter;
			if (node.Parent != null) {
				ResearchTreeItem item = (ResearchTreeItem)node.Value;
				if (item.Cash > 0) {
					// Without enough cash, the dialog offers the in-app store.
					if (SaveData.Instance.CanConsumeCash(item.Cash)) {
						UIMessageBox.Show("NOTICE", string.Format(Localization.instance.Get("MSG_BUY_MC_ITEM_BODY"), item.Cash.ToString()), Localization.instance.Get("MSG_YES"), Localization.instance.Get("MSG_NO"), 
							delegate(bool response) {
								if (response) {
									NGUITools.PlaySound(devSound);
									SaveData.Instance.ConsumeCash(item.Cash);
									item.IsDeveloped = true;
									foreach (SItemData sid in item.Items) {
										ItemManager.Instance.AddItemToShopList(sid.type, sid.index);
										SaveData.Instance.AddItemToInventory(sid.type, sid.index);
									}
									// Only the selected item is refreshed here. The game is saved,
									// then the panels are notified and the purchase is reported.
									RefreshResearchItemInfo(mSelectedItem);
									
									SaveData.Instance.Save();
									if (sceneScriptContainer != null) {
										sceneScriptContainer.SendMessage("RefreshInfoPanel");
									}
									
									if (researchInfoRoot != null) {
										researchInfoRoot.SendMessage("RefreshButtonAndCost", UIResearchInfo.ResearchState.CanBuy);
									}
									
									if (SocialManager.Instance.ReportProgress("MW3_BUY_MC", 100)) {
									}
								}
							}
						);
					} else {
						UIMessageBox.Show(Localization.instance.Get("MSG_NOT_ENOUGH_MC_TITLE"), Localization.instance.Get("MSG_NOT_ENOUGH_MC_BODY"), Localization.instance.Get("MSG_YES"), Localization.instance.Get("MSG_NO"), 
							delegate(bool response) {
								if (response)
								{
									UIInAppStore.Instance.Show(sceneScriptContainer);
								}
							}
						);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Selection is shown only by the Border child being active.
	/// </summary>
	private void HighlightItem(GameObject go, bool flag)
	{
		Transform trBorder = MwUtil.FindChildRecursive(go.transform, "Border");
		if (trBorder != null) {
			NGUITools.SetActive(trBorder.gameObject, flag);
		}
	}
	
	/// <summary>
	/// On low quality, the disabled look is drawn by swapping the frame sprite to gray, dimming the
	/// name and switching the image to a grayscale shader, with the cover always hidden. Otherwise
	/// the FrameInnerCover child is shown when flag is false.
	/// </summary>
	private void SetItemCanBeHandled(GameObject go, bool flag, int cash)
	{
        if (MaterialImpactManager.Instance != null && MaterialImpactManager.Instance.currentQuality == EffQuality.Low)
        {
			GameObject fr = MwUtil.FindChildRecursive(go.transform, "FrameInnerCover").gameObject;
			if (fr != null) {
				NGUITools.SetActive(fr, false);
			}

			Transform trFrame = MwUtil.FindChildRecursive(go.transform, "Frame");
			if (trFrame != null) {
				UISprite fr1 = trFrame.GetComponent<UISprite>();
				if (!flag) {
					fr1.spriteName = "research_bg_gray";
				} else {
					if (cash == 0) {
						fr1.spriteName = "research_bg1";
					} else {
						fr1.spriteName = "research_bg2";
					}
				}
			}

			Transform trName = MwUtil.FindChildRecursive(go.transform, "Name");
			if (trName != null) {
				UILabel nameLabel = trName.GetComponentsInChildren<UILabel>(true)[0];
				if (flag) {
					nameLabel.color = Color.white;
				} else {
					nameLabel.color = new Color(0.5f, 0.5f, 0.5f);
				}
			}
						
			Transform trImage = MwUtil.FindChildRecursive(go.transform, "Image");
			if (trImage != null) {
				UITexture itemImage = trImage.GetComponentsInChildren<UITexture>(true)[0];
				if (flag) {
					itemImage.shader = Shader.Find("Unlit/Transparent Colored");
				} else {
					itemImage.shader = Shader.Find("Unlit/Transparent Grayscaled");
				}
			}
        } else {
			GameObject fr = MwUtil.FindChildRecursive(go.transform, "FrameInnerCover").gameObject;
			if (fr != null) {
				NGUITools.SetActive(fr, !flag);
			}
        }
	}
	
	/// <summary>
	/// Recomputes an item's enabled look, cost label and description from its node.
	/// </summary>
	private void RefreshResearchItemInfo(GameObject go)
	{
		UIEventListener goEL = UIEventListener.Get(go);
		SimpleTreeNode node = (SimpleTreeNode)goEL.parameter;
		ResearchTreeItem item = (ResearchTreeItem)node.Value;
		
		Color costCol = Color.white;
		Color costOutCol = Color.white;
		string priceCost = string.Empty;
		
		// Roots are always enabled. Other items are enabled when the parent is developed or the
		// item costs cash.
		if (node.Parent != null) {
			ResearchTreeItem parentItem = (ResearchTreeItem)node.Parent.Value;
			SetItemCanBeHandled(go, (parentItem.IsDeveloped || (item.Cash > 0)), item.Cash);
		} else {
			SetItemCanBeHandled(go, true, item.Cash);
		}

		// cost
		if (item.IsDeveloped) {
			priceCost = "G " + string.Format("{0:#,0}",item.Gold);
			costCol = CommonData.GOLD_TEXT_COLOR;
			costOutCol = CommonData.GOLD_TEXT_OUTER_COLOR;
		} else {
			if (item.Cash > 0) {
				priceCost = "MC " + string.Format("{0:#,0}",item.Cash);
				costCol = CommonData.MC_TEXT_COLOR;
				costOutCol = CommonData.MC_TEXT_OUTER_COLOR;
			} else {
				priceCost = "XP " + string.Format("{0:#,0}",item.Points);
				costCol = CommonData.XP_TEXT_COLOR;
				costOutCol = CommonData.XP_TEXT_OUTER_COLOR;
			}
		}
		UILabel lblCost = MwUtil.FindChildRecursive(go.transform, "Cost").GetComponent<UILabel>();
		lblCost.text = priceCost;
		lblCost.color = costCol;
		
		Transform goDesc = MwUtil.FindChildRecursive(go.transform, "Desc");
		if (goDesc != null) {
			UILabel lblDesc = goDesc.GetComponentsInChildren<UILabel>(true)[0];
			// The description is shown only on undeveloped cash items and is cleared otherwise.
			if (item.Cash > 0 && !item.IsDeveloped) {
				lblDesc.text = Localization.instance.Get("MSG_RESEARCH_DESC");
			} else {
				lblDesc.text = string.Empty;
			}
		}
	}
	
	/// <summary>
	/// Forwards a preview-clear request to the info panel when it is assigned.
	/// </summary>
	public void ClearPreviewPart()
	{
		if (researchInfoRoot != null) {
			researchInfoRoot.SendMessage("OnClearPreviewPart");
		}
	}
	
	void Update ()
	{
	}
}
