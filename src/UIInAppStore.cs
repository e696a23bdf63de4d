/*
 * Builds an in-app store panel from a prefab, lists the store's consumable products as rows in a
 * scrolling grid, and starts a purchase when a row's buy button is clicked. Awake creates and
 * wires the panel, Start stretches it to the screen width, and Show opens it, subscribes to
 * Unibiller purchase events once and fills the grid through the currency tab. Clicking Buy closes
 * the panel and shows a waiting message box. The purchase events later hide that box, and on
 * success they also refresh the cash display and send RefreshInfoPanel to the object passed to
 * Show. OnDestroy unsubscribes the events.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

[AddComponentMenu("IXTADOR Scripts/UI/In App Store")]
public class UIInAppStore : MonoBehaviour
{
	public GameObject	prefabStore;

	/// <summary>
	/// Object given to Show; it receives the RefreshInfoPanel message after a successful purchase.
	/// </summary>
	GameObject			mGOSceneScript;
	GameObject			mStorePanelRoot;
	GameObject			mGOUIGrid;
	GameObject			mGOLoadingLabel;
	Transform 			mTRBtnsRoot;
	Transform			mTRBtnMC;
	Transform 			mTRBtnAddons;
	Transform 			mTRCategoryRoot;
	Transform			mTRMCRoot;
	Transform			mTRAddonsRoot;

	/// <summary>
	/// Keeps the Unibiller handlers from being added twice or removed when they were never added;
	/// AddUnibillHandlers and RemoveUnibillHandlers flip it.
	/// </summary>
	bool				mIsHandlerAdded = false;
	UILabel 			mMC;
	UIDimmer 			mUIDimmer = new UIDimmer();

	/// <summary>
	/// Cached by the Instance getter after its first scene search.
	/// </summary>
	static UIInAppStore instance =  null;

	void Awake ()
	{
		mIsHandlerAdded = false;
		if(mStorePanelRoot == null)
		{
			if(prefabStore != null)
			{
				// The panel is created only when a prefab is assigned. Every later lookup finds
				// parts of it by child name, so those names must exist in the prefab.
				mStorePanelRoot = NGUITools.AddChild(gameObject, prefabStore);
				mStorePanelRoot.transform.localPosition	= new Vector3( 0, 0, -100 );
				
				mGOUIGrid = MwUtil.FindChildRecursive(mStorePanelRoot.transform, "StoreGrid").gameObject;
				mGOLoadingLabel = MwUtil.FindChildRecursive(mStorePanelRoot.transform, "Loading").gameObject;
				
				Transform trBtnClose = MwUtil.FindChildRecursive(mStorePanelRoot.transform, "BtnClose");
				if(trBtnClose != null)
				{
					UIEventListener.Get(trBtnClose.gameObject).onClick	+= OnButtonClose;
				}
								
				mTRBtnMC	= MwUtil.FindChildRecursive(mStorePanelRoot.transform, "BtnMC"); 
				if(mTRBtnMC != null)
				{
					UIEventListener.Get(mTRBtnMC.gameObject).onClick	+= OnButtonMC;
				}
				
				mTRBtnAddons	= MwUtil.FindChildRecursive(mStorePanelRoot.transform, "BtnAddons"); 
				if(mTRBtnAddons != null)
				{
					UIEventListener.Get(mTRBtnAddons.gameObject).onClick	+= OnButtonAddons;
				}
				
				// Uses BtnMC's parent, so the prefab must contain BtnMC or this line throws.
				mTRBtnsRoot = mTRBtnMC.parent;
				
				mTRMCRoot	= MwUtil.FindChildRecursive(mStorePanelRoot.transform, "MCRoot"); 
				// Takes the first UILabel under MCValue, counting inactive children; RefreshMC
				// writes the cash amount into it.
				mMC			= MwUtil.FindChildRecursive(mTRMCRoot, "MCValue").GetComponentsInChildren<UILabel>(true)[0];
											
				mTRAddonsRoot		= MwUtil.FindChildRecursive(mStorePanelRoot.transform, "AddonsRoot"); 
				
				mTRCategoryRoot		= mTRMCRoot.parent;
				
				// The panel starts hidden; Show activates it.
				NGUITools.SetActive(mStorePanelRoot, false);
			}
		}
	}
	
	void Start()
	{
		mUIDimmer.Init(-75);
		mUIDimmer.SetActive(false);

		// Only a width other than 960 changes the layout. The gap between the new width and
		// Frame's old x scale becomes wDiff. For example, a width of 1136 and a Frame scale of 960
		// give a wDiff of 176. FrameInner, MCFrame and the clip width each grow by 176, and the
		// grid moves left by 88.
		int width = UITools.Instance.ScreenWidth;
		if(width != 960)
		{
			float newWidth = 0;
			// Stays 0 when no Frame is found, so the later adjustments then change nothing.
			float wDiff = 0;

			// Frame
			Transform trFrame = MwUtil.FindChildRecursive(mStorePanelRoot.transform, "Frame");
			if(trFrame != null)
			{
				Vector3 localScale = trFrame.localScale;
				wDiff = width - localScale.x;
				
				localScale.x = width;
				trFrame.localScale = localScale; 
			}
			
			// FrameInner
			Transform trFrameInner = MwUtil.FindChildRecursive(mStorePanelRoot.transform, "FrameInner");
			if(trFrameInner != null)
			{
				Vector3 localScale = trFrameInner.localScale;
				localScale.x += wDiff;
				trFrameInner.localScale = localScale; 
			}
			
			// MCFrame
			Transform trMCFrame = MwUtil.FindChildRecursive(mStorePanelRoot.transform, "MCFrame");
			if(trMCFrame != null)
			{
				Vector3 localScale = trMCFrame.localScale;
				localScale.x += wDiff;
				trMCFrame.localScale = localScale;
			}
			
			// StorePanel
			Transform trStorePanel = MwUtil.FindChildRecursive(mStorePanelRoot.transform, "StorePanel");
			if(trStorePanel != null)
			{
				UIPanel scrollPanel = trStorePanel.GetComponentsInChildren<UIPanel>(true)[0];

				Vector4 clipRange = scrollPanel.clipRange;
				clipRange.z += wDiff;
				scrollPanel.clipRange = clipRange; 
			

				Transform trStoreGrid = MwUtil.FindChildRecursive(trStorePanel, "StoreGrid");
				if(trStoreGrid != null)
				{
					Vector3 localPosition = trStoreGrid.localPosition;
					// Moves the grid left by half the added width, because the clip area grows on
					// both sides.
					localPosition.x -= wDiff / 2;
					trStoreGrid.localPosition = localPosition;
				}
			}
		}
	}

	void OnDestroy()
	{
		// Unhooks from Unibiller's static events so they stop calling into a destroyed component.
		RemoveUnibillHandlers();
	}


	/// <summary>
	/// Rebuilds the grid. It clears the old rows and adds one StoreItem row per product, with its
	/// name, icon, label, price and buy handler. Then it asks the grid to reposition and hides the
	/// loading label. A null product list leaves both the grid and the label as they were.
	/// </summary>
	void AddProductsToTable(bool bConsumable)
	{
		if(bConsumable == false)
		{
			return;
		}
		
		PurchasableItem[] mPI;
		
		if(bConsumable == true)
		{
			mPI = Unibiller.AllConsumablePurchasableItems;
		}
		else
		{
			mPI = Unibiller.AllNonConsumablePurchasableItems;
		}
		
		if(mPI != null)
		{
			MwUtil.DestroyAllChildren(mGOUIGrid.transform, false);
			UIGrid uiGrid	= mGOUIGrid.GetComponentsInChildren<UIGrid>(true)[0];
			UIDraggablePanel draggablePanel	= mStorePanelRoot.GetComponentsInChildren<UIDraggablePanel>(true)[0];
			
			foreach(PurchasableItem item in mPI)
			{
				GameObject goItem	= NGUITools.AddChild(mGOUIGrid, Resources.Load("GUI/TableItems/StoreItem") as GameObject);
				
				string name			= item.name;
				
				// The first run of digits in the product name sets the row's object name and icon.
				// A name containing 280 becomes MC_000280 with icon_mc3, and an amount not listed,
				// such as 50, gets icon_mc1. Names without digits keep their own name and the
				// prefab's icon.
				Match m	= Regex.Match(name, "[0-9]+");
				if(m.Success == true)
				{
					int amount;
					if(int.TryParse(m.Value, out amount) == true)
					{
						name = string.Format("MC_{0:D6}", amount);
						string icon	= "icon_mc1";
						switch(amount)
						{
						case 100:
							icon = "icon_mc2";
							break;
						case 280:
							icon = "icon_mc3";
							break;
						case 600:
							icon = "icon_mc4";
							break;
						case 1400:
							icon = "icon_mc5";
							break;
						case 4000:
							icon = "icon_mc6";
							break;
						case 10000:
							icon = "icon_mc7";
							break;
						case 50:
						default:
							icon = "icon_mc1";
							break;
						}
						
						UISprite sprIcon = MwUtil.FindChildRecursive(goItem.transform, "ProductImage").GetComponentsInChildren<UISprite>(true)[0];
						sprIcon.spriteName = icon;
					}
				}
				
				goItem.name = name;
				// Lets a drag on a row scroll the store's draggable panel.
				goItem.GetComponentInChildren<UIDragPanelContents>().draggablePanel = draggablePanel;
				
				MwUtil.FindChildRecursive(goItem.transform, "ProductName").GetComponentsInChildren<UILabel>(true)[0].text
					= item.name;
				
				string price = string.Empty;
				// Products that are not consumable get an empty price label.
				if(item.PurchaseType == PurchaseType.Consumable)
				{
					price = item.localizedPriceString;
				}

				MwUtil.FindChildRecursive(goItem.transform, "ProductPrice").GetComponentsInChildren<UILabel>(true)[0].text
					= price;
				
				
				GameObject goBuy = MwUtil.FindChildRecursive(goItem.transform, "BtnBuy").gameObject;
				UIEventListener uel = UIEventListener.Get(goBuy);
				// Assigned with = so each button has one handler. The product Id in parameter is
				// read back by OnItemClick.
				uel.onClick = OnItemClick;
				uel.parameter = item.Id;
				
			}
		 
			// Lays out the new rows on the grid's next update.
			uiGrid.repositionNow = true;
			
			NGUITools.SetActive(mGOLoadingLabel, false);
		}
		else
		{
		}
	}

	/// <summary>
	/// Success path shared by every store back end. It refreshes the exchange-cash panel if there
	/// is one. It also asks the scene object to refresh its info panel, which raises no error if no
	/// receiver has that method. Finally it closes the waiting box opened by OnItemClick.
	/// </summary>
	void UniPurchaseComplete()
	{
		// 잔고갱신
		if(UIExchangeCash.Instance != null)
		{
			UIExchangeCash.Instance.RefreshMC();
		}
		if(mGOSceneScript != null)
		{
			mGOSceneScript.SendMessage("RefreshInfoPanel", SendMessageOptions.DontRequireReceiver);
		}

		UIMessageBox.Hide();
	}

	void PurchaseComplete(MKStoreKit.Purchase info)
	{
		UniPurchaseComplete();
	}
	
	/// <summary>
	/// Called from Show. The flag stops repeated opens from subscribing again, which would run
	/// UniPurchaseComplete several times for one purchase.
	/// </summary>
	void AddUnibillHandlers()
	{
		if(mIsHandlerAdded == true)
		{
			return;
		}
		
		mIsHandlerAdded = true;
		
		Unibiller.onPurchaseComplete	+= onPurchased;
		Unibiller.onPurchaseFailed		+= onFailed;
	}
	
	void RemoveUnibillHandlers()
	{
		if(mIsHandlerAdded == false)
		{
			return;
		}
		
		mIsHandlerAdded = false;
		
		Unibiller.onPurchaseComplete	-= onPurchased;
		Unibiller.onPurchaseFailed 		-= onFailed;
	}

	void onPurchased(PurchasableItem item)
	{
		UniPurchaseComplete();
	}

	void onCancelled(PurchasableItem item)
	{
		UIMessageBox.Hide();
	}

	/// <summary>
	/// A failed purchase only closes the waiting box; balances are not refreshed.
	/// </summary>
	void onFailed(Unibill.PurchaseFailedEvent e)
	{
		UIMessageBox.Hide();
	}
	
	//Samsung API Action Handler
	public void AddSamsungAppsHandlers()
	{
	}
	
	public void AddTStoreHandlers()
	{
	}
	
	void onSamsungPurchasedItemSuccess(string ProductID)
	{
		UniPurchaseComplete();
	}
	
	void onSamsungPurchasedItemFailure(string Error)
    {
		UIMessageBox.Hide();
    }
	
	/// <summary>
	/// Reads the product Id stored on the buy button, starts the purchase and closes the store. It
	/// then shows a waiting box with an empty callback, which a purchase handler later hides.
	/// </summary>
	void OnItemClick(GameObject go)
	{
		UIEventListener uel = UIEventListener.Get(go);
		
		string productId = (string)uel.parameter;
		StoreManager.Instance.BeginPurchase(productId);
		
		OnButtonClose(go);
		
		UIMessageBox.Show( Localization.instance.Get("MSG_WAITING_FOR_STORE_BODY"), delegate(bool response) {});
	}

	/// <summary>
	/// Waits one second, then replaces any open message box with an error box.
	/// </summary>
	IEnumerator ShowError()
	{
		yield return new WaitForSeconds(1.0f);
		
		UIMessageBox.Hide();		
		UIMessageBox.Show("ERROR", Localization.instance.Get("MSG_STORE_ERROR_BODY"), "OK", delegate(bool response) {} );
	}
	
	void RefreshMC()
	{
		// N0 adds group separators and no decimals, so 12345 shows as 12,345 in an English
		// culture.
		mMC.text = SaveData.Instance.Cash.ToString("N0");
	}

	#region PUBLIC_INTERFACE
	public void Show(GameObject goSceneScript)
	{
		// Does nothing until StoreManager reports it is initialized, so no handlers are added and
		// the panel stays closed.
		if(StoreManager.Instance.Initialized == false)
		{
			return;
		}
		
		if(mIsHandlerAdded == false)
		{
			AddUnibillHandlers();
		}
		mGOSceneScript = goSceneScript;
		
		RefreshMC();
		
		if(mStorePanelRoot != null)
		{
			NGUITools.SetActive(mStorePanelRoot, true);
			// The loading label stays visible until AddProductsToTable finishes, and OnButtonMC
			// calls that right after.
			NGUITools.SetActive(mGOLoadingLabel, true);
			
			OnButtonMC(mTRBtnMC.gameObject);
			
			mUIDimmer.SetActive(true);
		}
	}
	#endregion

	/// <summary>
	/// Clears the rows and hides the panel, both tab roots and the dimmer. Because the rows are
	/// cleared here, the next Show rebuilds the list.
	/// </summary>
	void OnButtonClose(GameObject go)
	{
		{
			MwUtil.DestroyAllChildren(mGOUIGrid.transform, false);
			NGUITools.SetActive(mGOLoadingLabel, false);
			
			NGUITools.SetActive(mStorePanelRoot, false);
			NGUITools.SetActive(mTRMCRoot.gameObject, false);
			NGUITools.SetActive(mTRAddonsRoot.gameObject, false);
			
			SetSelectedButton(mTRBtnMC.gameObject, false);
			SetSelectedButton(mTRBtnAddons.gameObject, false);
			
			mUIDimmer.SetActive(false);
		}
	}

	/// <summary>
	/// Shows either the Label or the LabelSelected child of the button; either child may be
	/// missing.
	/// </summary>
	void SetSelectedButton(GameObject go, bool bSelected)
	{
		Transform trLabel = MwUtil.FindChildRecursive(go.transform, "Label");
		if(trLabel != null)
		{
			NGUITools.SetActive(trLabel.gameObject, !bSelected);
		}
		Transform trLabelSelected = MwUtil.FindChildRecursive(go.transform, "LabelSelected");
		if(trLabelSelected != null)
		{
			NGUITools.SetActive(trLabelSelected.gameObject, bSelected);
		}
	}

	/// <summary>
	/// Marks this tab's button as selected and the other as not, and shows only this tab's content
	/// root.
	/// </summary>
	void OnButtonMC(GameObject go)
	{
		SetSelectedButton(go, true);
		SetSelectedButton(mTRBtnAddons.gameObject, false);
		
		NGUITools.SetActive(mTRMCRoot.gameObject, true);
		NGUITools.SetActive(mTRAddonsRoot.gameObject, false);
		
		AddProductsToTable(true);
	}
	
	void OnButtonAddons(GameObject go)
	{
		SetSelectedButton(go, true);
		SetSelectedButton(mTRBtnMC.gameObject, false);
		
		NGUITools.SetActive(mTRAddonsRoot.gameObject, true);
		NGUITools.SetActive(mTRMCRoot.gameObject, false);
		
		AddProductsToTable(false);
	}

	public static UIInAppStore Instance
	{
		get
		{
			if(null == instance)
			{
				// Searches the scene on first access and caches the result. A null result is not
				// cached, so the search runs again on the next access.
				instance = Object.FindObjectOfType(typeof(UIInAppStore)) as UIInAppStore;
				
				if(null == instance)
				{
					Debug.Log("Failed to get UIInAppStore.Instance");
				}
			}
			
			return instance;
		}
	}
}
