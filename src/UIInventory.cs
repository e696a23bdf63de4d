/*
 * Shows the player's owned parts as a scrollable, selectable NGUI list and turns clicks into
 * mount, unmount and sell actions on the shared SaveData singleton. A category handler clears the
 * table, refills it with one part type and tells sceneScriptContainer to close the preview and
 * show only the matching slot panel. Clicking a row stores it in mSelectedInvenData and
 * mSelectedListItem, so a row must be clicked before mount, unmount or sell act on it. After each
 * change SaveData is saved and the scene is told to refresh slot panels, models and the dashboard.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("MW Scripts/UI/Inventory")]
public class UIInventory : MonoBehaviour
{
	/// <summary>
	/// Receiver of every scene-level SendMessage here (panels, models, dashboard); each use is
	/// null-checked, so without it only the list and SaveData change.
	/// </summary>
	public GameObject sceneScriptContainer;
	/// <summary>
	/// Receiver of OnPreviewPart and OnClearPreviewPart; may be left null, in which case no preview
	/// is shown.
	/// </summary>
	public GameObject previewRoot = null;
	public AudioClip mountSound;
	public AudioClip unmountSound;
	public AudioClip sellSound;

	// Local data.
	GameObject mGOUITable = null;
	/// <summary>
	/// Table and dragger are looked up once in Awake and reused by every rebuild of the list.
	/// </summary>
	UITable mTable;
	UIDraggablePanel mPanelDragger;

	// Selected item.
	SItemData mSelectedInvenData;
	/// <summary>
	/// Row object of the current selection, used to rewrite its InUse label after mount or unmount;
	/// mSelectedInvenData.index holds the inventory index, not the item catalog index.
	/// </summary>
	GameObject mSelectedListItem = null;


	void Awake ()
	{
		// The "InvenTable" child must exist under this object, otherwise the .gameObject access
		// throws and the component has no table to fill.
		mGOUITable = gameObject.transform.Find( "InvenTable" ).gameObject;
		mTable = mGOUITable.GetComponent< UITable >();
		mPanelDragger = gameObject.GetComponent< UIDraggablePanel >();
	}


	/// <summary>
	/// Click handler wired to every row in AddItem; the row's listener parameter carries the
	/// inventory entry it was built for.
	/// </summary>
	void OnItemClick( GameObject go )
	{
		mSelectedListItem = go;
		UIEventListener listener = UIEventListener.Get( go );
		// Unboxes the copy stored by AddItem, so the selection keeps the type and inventory index
		// the row had when it was built.
		var invenData = (SItemData)listener.parameter;
		mSelectedInvenData = invenData;

		// Highlight.
		UIEventListener[] listeners = mGOUITable.GetComponentsInChildren< UIEventListener >();
		foreach ( var ls in listeners )
		{
			// Turns the border on only for the clicked row and off for all others, so at most one
			// row is highlighted.
			HighlightItem( ls.gameObject, ls.gameObject == go );
		}

		SItemData itemData;
		// Nothing beyond the highlight happens if the inventory index no longer resolves to an
		// item.
		if ( SaveData.Instance.GetItemDataByInventoryIndex( mSelectedInvenData.index, out itemData ) )
		{
			// Change assembly buttons.
			if ( sceneScriptContainer != null )
			{
				// Check a part is in use.
				if ( SaveData.Instance.IsInUse( mSelectedInvenData.index )
					&& ( mSelectedInvenData.type == SItemData.PART_TYPE.POWER
						|| mSelectedInvenData.type == SItemData.PART_TYPE.FCS ) )
				{
					// POWER and FCS parts that SaveData reports as in use get only an unmount
					// button; other parts get mount or unmount depending on whether the current
					// machine uses them, and both of those sets include delete.
					sceneScriptContainer.SendMessage( "OnSetupAssemblyButtons", UIAssemblyWindow.BUTTON_SET.UNMOUNT_ONLY );
				}
				else
				{
					if ( !SaveData.Instance.CurMachine.IsInUse( mSelectedInvenData.index ) )
					{
						sceneScriptContainer.SendMessage( "OnSetupAssemblyButtons", UIAssemblyWindow.BUTTON_SET.MOUNT_AND_DELETE );
					}
					else
					{
						sceneScriptContainer.SendMessage( "OnSetupAssemblyButtons", UIAssemblyWindow.BUTTON_SET.UNMOUNT_AND_DELETE );
					}
				}

				// itemData, not the inventory entry, is passed on because it holds the catalog
				// type and index the dashboard and preview need.
				sceneScriptContainer.SendMessage( "OnOpenPreviewPanel" );

				// Refresh dashboard with the preview data.
				sceneScriptContainer.SendMessage( "OnRefreshDashboardWithPreview", itemData );
			}

			if ( previewRoot != null )
			{
				previewRoot.SendMessage( "OnPreviewPart", itemData );
			}
		}
	}

	void HighlightItem( GameObject go, bool flag )
	{
		// Rows without a "Border" child are skipped silently, so highlighting never throws on
		// them.
		var border = MwUtil.FindChildRecursive( go.transform, "Border" );
		if ( border != null )
		{
			NGUITools.SetActive( border.gameObject, flag );
		}
	}

	/// <summary>
	/// Builds one row from the InvenItem prefab; ownerName fills the InUse label and is empty when
	/// no machine uses the part. The row is created only if the inventory index resolves.
	/// </summary>
	void AddItem( SItemData invenData, string ownerName = "" )
	{
		SItemData itemData;
		if ( SaveData.Instance.GetItemDataByInventoryIndex( invenData.index, out itemData ) )
		{
			// Add item data.
			var itemInfo = ItemManager.Instance.GetItemByIndex( itemData.type, itemData.index );

			// itemData.index is the catalog index passed to ItemManager, while invenData.index is
			// the inventory slot used everywhere else.
			GameObject goItem = NGUITools.AddChild( mGOUITable, Resources.Load( "GUI/TableItems/InvenItem" ) as GameObject );

			var listDragPanelContents = goItem.GetComponentsInChildren< UIDragPanelContents >( true );
			// Binds the first drag component found, including inactive ones, to the panel dragger
			// so dragging a row scrolls the list; the prefab must contain at least one.
			listDragPanelContents[ 0 ].draggablePanel = mPanelDragger;

			// Texts.
			MwUtil.FindChildRecursive( goItem.transform, "Name" ).gameObject.GetComponent< UILabel >().text = itemInfo.partName;
			MwUtil.FindChildRecursive( goItem.transform, "InUse" ).gameObject.GetComponent< UILabel >().text = ownerName;

			// Part image.
			UITexture uiImage = MwUtil.FindChildRecursive( goItem.transform, "Image" ).gameObject.GetComponent< UITexture >();
			uiImage.mainTexture = Resources.Load( "GUI/ItemImages/" + itemInfo.imageName, typeof( Texture2D ) ) as Texture2D;

			Vector3 imagePos = uiImage.transform.localPosition;
			uiImage.pivot = UIWidget.Pivot.Left;
			// The position is saved before and restored after the pivot change so switching to a
			// left pivot does not shift the image on screen.
			uiImage.transform.localPosition = imagePos;

			// Add listener.
			UIEventListener listener = UIEventListener.Get( goItem );
			
			listener.onClick = this.OnItemClick;
			// The boxed entry stored here is what OnItemClick and the slot-click handlers read
			// back to identify the row.
			listener.parameter = invenData;

			if ( mSelectedInvenData == invenData )
			{
				HighlightItem( goItem, true );
			}

			// Reposition table.
			mTable.repositionNow = true;
		}
	}

	/// <summary>
	/// Fills the table with every inventory entry of part class T; the dictionary key is the
	/// inventory index and becomes invenData.index.
	/// </summary>
	public void AddItems< T >() where T : BasePartInfo
	{
		Dictionary< int, SItemData > inven = SaveData.Instance.GetInventory< T >();
		foreach ( KeyValuePair< int, SItemData > kp in inven )
		{
			// Find machine in use.
			SItemData invenData;
			invenData.type = kp.Value.type;
			invenData.index = kp.Key;

			string ownerName = string.Empty;

			// The machine using this inventory index supplies the InUse label; with no such
			// machine the label stays empty.
			SMachine machine = SaveData.Instance.GetMachineDataByInventoryIndexInUse( kp.Key );
			if ( machine != null )
			{
				ownerName = machine.name;
			}

			AddItem( invenData, ownerName );
		}

		// Reposition table.
		mTable.Reposition();
		// Scrolls the panel back to its start so a new category does not open at the old scroll
		// offset.
		mPanelDragger.ResetPosition();
	}

	/// <summary>
	/// Empties the table and forgets the selection; callers rebuild the list with AddItems right
	/// after.
	/// </summary>
	public void ClearList()
	{
		// Resetting to none means no rebuilt row matches the old selection in AddItem's highlight
		// check.
		mSelectedInvenData = SItemData.none;

		// Remove the current items.
		MwUtil.DestroyAllChildren( mGOUITable.transform, false );
		SpringPanel springPanel = GetComponent< SpringPanel >();
		if ( springPanel != null )
		{
			// Stops any spring motion still running from the old list so it cannot move the panel
			// after the rebuild.
			springPanel.enabled = false;
		}
	}

	/// <summary>
	/// The public OnClick* handlers forward to the private category methods with the default flag,
	/// so switching categories plays the preview-close sound; OnClickSell calls the private ones
	/// with false instead.
	/// </summary>
	public void OnClickUpperPart()
	{
		ClickUpperPart();
	}

	public void OnClickLowerPart()
	{
		ClickLowerPart();
	}

	public void OnClickWeaponPart()
	{
		ClickWeaponPart();
	}

	public void OnClickPowerPart()
	{
		ClickPowerPart();
	}

	public void OnClickFCSPart()
	{
		ClickFCSPart();
	}

	public void OnClickUtilPart()
	{
		ClickUtilPart();
	}

	/// <summary>
	/// Each category method clears, refills with one part class and leaves only its own slot panel
	/// open; the flag is handed on to OnClosePreviewPanel.
	/// </summary>
	void ClickUpperPart( bool bPlayClosePrevireSound = true )
	{
		ClearList();
		AddItems< HighPartInfo >();

		// Close preview panel and close special panel.
		if ( sceneScriptContainer != null )
		{
			sceneScriptContainer.SendMessage( "OnClosePreviewPanel", bPlayClosePrevireSound );
			sceneScriptContainer.SendMessage( "OnCloseWeaponSlotPanel" );
			sceneScriptContainer.SendMessage( "OnClosePowerSlotPanel" );
			sceneScriptContainer.SendMessage( "OnCloseFCSSlotPanel" );
			sceneScriptContainer.SendMessage( "OnCloseUtilSlotPanel" );
		}
	}

	void ClickLowerPart( bool bPlayClosePrevireSound = true )
	{
		ClearList();
		AddItems< LowPartInfo >();

		// Close preview panel and close special panel.
		if ( sceneScriptContainer != null )
		{
			sceneScriptContainer.SendMessage( "OnClosePreviewPanel", bPlayClosePrevireSound );
			sceneScriptContainer.SendMessage( "OnCloseWeaponSlotPanel" );
			sceneScriptContainer.SendMessage( "OnClosePowerSlotPanel" );
			sceneScriptContainer.SendMessage( "OnCloseFCSSlotPanel" );
			sceneScriptContainer.SendMessage( "OnCloseUtilSlotPanel" );
		}
	}

	void ClickWeaponPart( bool bPlayClosePrevireSound = true )
	{
		ClearList();
		AddItems< WeaponPartInfo >();

		// Close preview panel and close special panel.
		if ( sceneScriptContainer != null )
		{
			sceneScriptContainer.SendMessage( "OnClosePreviewPanel", bPlayClosePrevireSound );
			sceneScriptContainer.SendMessage( "OnOpenWeaponSlotPanel" );
			sceneScriptContainer.SendMessage( "OnClosePowerSlotPanel" );
			sceneScriptContainer.SendMessage( "OnCloseFCSSlotPanel" );
			sceneScriptContainer.SendMessage( "OnCloseUtilSlotPanel" );
		}
	}

	void ClickPowerPart( bool bPlayClosePrevireSound = true )
	{
		ClearList();
		AddItems< PowerPartInfo >();

		// Close preview panel and close special panel.
		if ( sceneScriptContainer != null )
		{
			sceneScriptContainer.SendMessage( "OnClosePreviewPanel", bPlayClosePrevireSound );
			sceneScriptContainer.SendMessage( "OnCloseWeaponSlotPanel" );

			// The power slot panel opens only when the current machine's powerGenIndex is at least
			// 0; otherwise no power-panel message is sent and that panel keeps whatever state it
			// had.
			var curMachine = SaveData.Instance.CurMachine;
			if ( curMachine != null )
			{
				if ( curMachine.powerGenIndex >= 0 )
				{
					sceneScriptContainer.SendMessage( "OnOpenPowerSlotPanel" );
				}
			}

			sceneScriptContainer.SendMessage( "OnCloseFCSSlotPanel" );
			sceneScriptContainer.SendMessage( "OnCloseUtilSlotPanel" );
		}
	}

	void ClickFCSPart( bool bPlayClosePrevireSound = true )
	{
		ClearList();
		AddItems< FCSPartInfo >();

		// Close preview panel and close special panel.
		if ( sceneScriptContainer != null )
		{
			sceneScriptContainer.SendMessage( "OnClosePreviewPanel", bPlayClosePrevireSound );
			sceneScriptContainer.SendMessage( "OnCloseWeaponSlotPanel" );
			sceneScriptContainer.SendMessage( "OnClosePowerSlotPanel" );

			var curMachine = SaveData.Instance.CurMachine;
			if ( curMachine != null )
			{
				// Same rule as the power case: the FCS panel opens only when fcsIndex is at least
				// 0.
				if ( curMachine.fcsIndex >= 0 )
				{
					sceneScriptContainer.SendMessage( "OnOpenFCSSlotPanel" );
				}
			}

			sceneScriptContainer.SendMessage( "OnCloseUtilSlotPanel" );
		}
	}

	void ClickUtilPart( bool bPlayClosePrevireSound = true )
	{
		ClearList();
		AddItems< UtilPartInfo >();

		// Close preview panel and close special panel.
		if ( sceneScriptContainer != null )
		{
			sceneScriptContainer.SendMessage( "OnClosePreviewPanel", bPlayClosePrevireSound );
			sceneScriptContainer.SendMessage( "OnCloseWeaponSlotPanel" );
			sceneScriptContainer.SendMessage( "OnClosePowerSlotPanel" );
			sceneScriptContainer.SendMessage( "OnCloseFCSSlotPanel" );
			sceneScriptContainer.SendMessage( "OnOpenUtilSlotPanel" );
		}
	}

	public void OnClickCloseInventoryPanel()
	{
		if ( sceneScriptContainer != null )
		{
			sceneScriptContainer.SendMessage( "OnCloseInventoryPanel" );
		}
	}

	public void ClearPreviewPart()
	{
		if ( previewRoot != null )
		{
			previewRoot.SendMessage( "OnClearPreviewPart" );
		}
	}


	/// <summary>
	/// i is a weapon slot position in the current machine; the slot holds an inventory index, or
	/// one that does not resolve, in which case nothing happens.
	/// </summary>
	void WeaponSlotIsClicked( int i )
	{
		SItemData itemData;
		int itemInvenIndex = SaveData.Instance.CurMachine.arrWeaponIndices[ i ];
		if ( SaveData.Instance.GetItemDataByInventoryIndex( itemInvenIndex, out itemData ) )
		{
			// Unmount.
			UIEventListener[] listeners = mGOUITable.GetComponentsInChildren< UIEventListener >();
			// Unmounting happens only if the weapon sits in a row of the list now shown, so with
			// another category listed a slot click does nothing.
			foreach ( var ls in listeners )
			{
				SItemData invenData = (SItemData)ls.parameter;
				if ( invenData.type == SItemData.PART_TYPE.WEAPON && invenData.index == itemInvenIndex )
				{
					// The one-argument UnmountItem is used here, unlike ClickUnmount, which names
					// the machine index.
					if ( SaveData.Instance.UnmountItem( itemInvenIndex ) )
					{
						NGUITools.PlaySound( unmountSound );

						// Set owner name name
						UILabel uiLabel = MwUtil.FindChildRecursive( ls.transform, "InUse" ).gameObject.GetComponent< UILabel >();
						uiLabel.text = string.Empty;

						// save data.
						SaveData.Instance.Save();

						if ( sceneScriptContainer != null )
						{
							// If the unmounted weapon is also the selected row, its buttons switch
							// to mount-and-delete to match its new state.
							if ( invenData.index == mSelectedInvenData.index )
							{
								sceneScriptContainer.SendMessage( "OnSetupAssemblyButtons", UIAssemblyWindow.BUTTON_SET.MOUNT_AND_DELETE );
							}

							// Remove a player model.
							sceneScriptContainer.SendMessage( "OnDestroyCurMachineWeaponModelBySlotIndex", i );

							// Refresh weapon slot panel.
							sceneScriptContainer.SendMessage( "OnRefreshWeaponSlotPanel" );

							// Refrsh dashboard.
							sceneScriptContainer.SendMessage( "OnRefreshDashboard" );
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Weapon slot handlers 1 to 5 map to slot positions 0 to 4.
	/// </summary>
	void OnClickWeaponSlot1()
	{
		WeaponSlotIsClicked( 0 );
	}

	void OnClickWeaponSlot2()
	{
		WeaponSlotIsClicked( 1 );
	}

	void OnClickWeaponSlot3()
	{
		WeaponSlotIsClicked( 2 );
	}

	void OnClickWeaponSlot4()
	{
		WeaponSlotIsClicked( 3 );
	}

	void OnClickWeaponSlot5()
	{
		WeaponSlotIsClicked( 4 );
	}


	void UtilSlotIsClicked( int i )
	{
		var curMachine = SaveData.Instance.CurMachine;
		// Guards the list index: with two util parts mounted, Count is 2, so a click on the third
		// slot (i = 2) returns here.
		if ( curMachine.listUtilIndices.Count <= i )
		{
			return;
		}

		SItemData itemData;
		int itemInvenIndex = curMachine.listUtilIndices[ i ];
		if ( SaveData.Instance.GetItemDataByInventoryIndex( itemInvenIndex, out itemData ) )
		{
			// Unmount.
			UIEventListener[] listeners = mGOUITable.GetComponentsInChildren< UIEventListener >();
			foreach ( var ls in listeners )
			{
				SItemData invenData = (SItemData)ls.parameter;
				if ( invenData.type == SItemData.PART_TYPE.UTIL && invenData.index == itemInvenIndex )
				{
					if ( SaveData.Instance.UnmountItem( itemInvenIndex ) )
					{
						NGUITools.PlaySound( unmountSound );

						// Set owner name name
						UILabel uiLabel = MwUtil.FindChildRecursive( ls.transform, "InUse" ).gameObject.GetComponent< UILabel >();
						uiLabel.text = string.Empty;

						// save data.
						SaveData.Instance.Save();

						if ( sceneScriptContainer != null )
						{
							if ( invenData.index == mSelectedInvenData.index )
							{
								sceneScriptContainer.SendMessage( "OnSetupAssemblyButtons", UIAssemblyWindow.BUTTON_SET.MOUNT_AND_DELETE );
							}

							// Refresh util slot panel.
							sceneScriptContainer.SendMessage( "OnRefreshUtilSlotPanel" );

							// Refrsh dashboard.
							sceneScriptContainer.SendMessage( "OnRefreshDashboard" );
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Util slot handlers 1 to 3 map to list positions 0 to 2.
	/// </summary>
	void OnClickUtilSlot1()
	{
		UtilSlotIsClicked( 0 );
	}

	void OnClickUtilSlot2()
	{
		UtilSlotIsClicked( 1 );
	}

	void OnClickUtilSlot3()
	{
		UtilSlotIsClicked( 2 );
	}


	/// <summary>
	/// Clears the InUse label of each row whose part no machine uses, then writes the current
	/// machine's name on row go; labels of parts used by other machines are left as they were.
	/// </summary>
	void SetListItemInUse( GameObject go )
	{
		// Remove currently used label.
		UIEventListener[] listeners = mGOUITable.GetComponentsInChildren< UIEventListener >();
		foreach ( var ls in listeners )
		{
			SItemData invenData = (SItemData)ls.parameter;
			UILabel uiLabel = MwUtil.FindChildRecursive( ls.transform, "InUse" ).GetComponent< UILabel >();
			if ( uiLabel != null && !SaveData.Instance.IsInUse( invenData.index ) )
			{
				uiLabel.text = string.Empty;
			}
		}

		// Set used label.
		UILabel uiLabelUsed = MwUtil.FindChildRecursive( go.transform, "InUse" ).GetComponent< UILabel >();
		uiLabelUsed.text = SaveData.Instance.CurMachine.name;
	}

	/// <summary>
	/// Mounts the selected part on the current machine; bNextMachineIsUsing is true when the user
	/// has accepted taking it from the next machine, whose model then also needs refreshing.
	/// </summary>
	void MountItem( bool bNextMachineIsUsing )
	{
		SItemData itemData;
		if ( SaveData.Instance.GetItemDataByInventoryIndex( mSelectedInvenData.index, out itemData ) )
		{
			var itemInfo = ItemManager.Instance.GetItemByIndex( itemData.type, itemData.index );

			// Execute attach.
			if ( itemInfo != null )
			{
				// A same-type util conflict is handled below by asking the user and repeating this
				// call with the last argument true.
				SaveData.ITEM_ERROR_CODE ret = SaveData.Instance.MountItem( mSelectedInvenData.index, -1, false );
				if ( ret == SaveData.ITEM_ERROR_CODE.SUCCESS )
				{
					NGUITools.PlaySound( mountSound );

					// Set owner name name
					SetListItemInUse( mSelectedListItem );

					// Save data.
					SaveData.Instance.Save();

					if ( sceneScriptContainer != null )
					{
						// SendMessage takes a single argument, so OnLoadModel gets an ArrayList:
						// the item data, plus the slot position for weapons.
						ArrayList alParams = new ArrayList();
						alParams.Add( itemData );

						if ( itemData.type == SItemData.PART_TYPE.WEAPON )
						{
							SItemData itemDataUpper;
							if ( SaveData.Instance.GetItemDataByInventoryIndex( SaveData.Instance.CurMachine.upperPartIndex, out itemDataUpper ) )
							{
								var upItemInfo = ItemManager.Instance.GetItemByIndex( itemDataUpper.type, itemDataUpper.index ) as HighPartInfo;
								if ( upItemInfo != null )
								{
									// Find weapon slot index and load model to the player root.
									for ( int i = 0; i < upItemInfo.weaponJointNum; ++i )
									{
										// Finds which weapon slot SaveData placed the part in,
										// searching only the joints the mounted upper part has,
										// and loads the model there.
										if ( SaveData.Instance.CurMachine.arrWeaponIndices[ i ] == mSelectedInvenData.index )
										{
											alParams.Add( i );
											sceneScriptContainer.SendMessage( "OnLoadModel", alParams );
											break;
										}
									}

									// Refresh weapon slot panel.
									sceneScriptContainer.SendMessage( "OnRefreshWeaponSlotPanel" );

									if ( bNextMachineIsUsing )
									{
										sceneScriptContainer.SendMessage( "OnRefreshWeaponModel", SaveData.Instance.NextMachineIndex );
									}
								}
							}
						}
						else if ( itemData.type == SItemData.PART_TYPE.POWER )
						{
							// Refresh power slot panel.
							sceneScriptContainer.SendMessage( "OnRefreshPowerSlotPanel" );
						}
						else if ( itemData.type == SItemData.PART_TYPE.FCS )
						{
							// Refresh FCS slot panel.
							sceneScriptContainer.SendMessage( "OnRefreshFCSSlotPanel" );
						}
						else if ( itemData.type == SItemData.PART_TYPE.UTIL )
						{
							// Refresh util slot panel.
							sceneScriptContainer.SendMessage( "OnRefreshUtilSlotPanel" );
						}
						else
						{
							// Non-slot parts load their model directly; if the next machine lost
							// the part, its model is destroyed.
							sceneScriptContainer.SendMessage( "OnLoadModel", alParams );

							if ( bNextMachineIsUsing )
							{
								sceneScriptContainer.SendMessage( "OnDestroyModel", SaveData.Instance.NextMachineIndex );
							}

							// If an upper part is mounted, mounted weapon should be refresh.
							if ( itemData.type == SItemData.PART_TYPE.MIN )
							{
								var machine = SaveData.Instance.CurMachine;

								SItemData upItemData;
								if ( SaveData.Instance.GetItemDataByInventoryIndex( machine.upperPartIndex, out upItemData ) )
								{
									var upItemInfo = ItemManager.Instance.GetItemByIndex( upItemData.type, upItemData.index ) as HighPartInfo;
									if ( upItemInfo != null )
									{
										// Reloads every weapon still recorded in a slot, skipping
										// slots marked -1, so mounted weapons reappear on the
										// newly loaded model.
										for ( int i = 0; i < upItemInfo.weaponJointNum; ++i )
										{
											SItemData wpnItemData;
											if ( machine.arrWeaponIndices[ i ] != -1
												&& SaveData.Instance.GetItemDataByInventoryIndex( machine.arrWeaponIndices[ i ], out wpnItemData ) )
											{
												ArrayList alWpnParams = new ArrayList();
												alWpnParams.Add( wpnItemData );
												alWpnParams.Add( i );
												sceneScriptContainer.SendMessage( "OnLoadModel", alWpnParams );
											}
										}

										// Refresh weapon slot panel.
										sceneScriptContainer.SendMessage( "OnRefreshWeaponSlotPanel" );
									}
								}
							}
						}

						// false is passed so the preview closes without its sound, the mount sound
						// having just played.
						sceneScriptContainer.SendMessage( "OnClosePreviewPanel", false );
						sceneScriptContainer.SendMessage( "OnRefreshDashboard" );
					}
				}
				else
				{
					if ( ret == SaveData.ITEM_ERROR_CODE.ALREADY_MOUNTED_SAME_TYPE_UTIL_PART )
					{
						// Same type util part has been mounted. Prompt to user and ask if replacing it.
						UIMessageBox.Show(
							Localization.instance.Get( "MSG_SAME_TYPE_UTIL_TITLE" ),
							Localization.instance.Get( "MSG_SAME_TYPE_UTIL_BODY" ),
							Localization.instance.Get( "MSG_YES" ),
							Localization.instance.Get( "MSG_NO" ),
							delegate( bool response )
							{
								if ( response )
								{
									// Repeats the mount with the last argument true once the user
									// agrees to replace; a second failure is ignored without a
									// message.
									if ( SaveData.Instance.MountItem( mSelectedInvenData.index, -1, true ) == SaveData.ITEM_ERROR_CODE.SUCCESS )
									{
										NGUITools.PlaySound( mountSound );

										// Set owner name name
										SetListItemInUse( mSelectedListItem );

										// Save data.
										SaveData.Instance.Save();

										if ( sceneScriptContainer != null )
										{
											// Close preview panel.
											sceneScriptContainer.SendMessage( "OnClosePreviewPanel", false );

											// Refresh util slot panel.
											sceneScriptContainer.SendMessage( "OnRefreshUtilSlotPanel" );

											sceneScriptContainer.SendMessage( "OnRefreshDashboard" );
										}
									}
								}
							} );
					}
					else
					{
						string eStr = string.Empty;
						// Maps each remaining error code to a fixed English text; FAIL and any
						// code not listed fall to "ERROR".
						switch ( ret )
						{
							case SaveData.ITEM_ERROR_CODE.WRONG_INVENTORY_INDEX:
							{
								eStr = "WRONG INVENTORY INDEX";
							}
							break;
							case SaveData.ITEM_ERROR_CODE.WRONG_ITEM_INDEX:
							{
								eStr = "WRONG ITEM INDEX";
							}
							break;
							case SaveData.ITEM_ERROR_CODE.WRONG_ITEM_TYPE:
							{
								eStr = "WRONG ITEM TYPE";
							}
							break;
							case SaveData.ITEM_ERROR_CODE.DONT_EXIST_UPPER_PART:
							{
								eStr = "UPPER PART DOES NOT EXIST";
							}
							break;
							case SaveData.ITEM_ERROR_CODE.DONT_EXIST_LOWER_PART:
							{
								eStr = "LOWER PART DOES NOT EXIST";
							}
							break;

							case SaveData.ITEM_ERROR_CODE.TOO_MANY_WEAPONS:
							{
								eStr = "TOO MANY WEAPONS";
							}
							break;

							case SaveData.ITEM_ERROR_CODE.TOO_MANY_UTIL_PARTS:
							{
								eStr = "TOO MANY UTILITIES";
							}
							break;

							case SaveData.ITEM_ERROR_CODE.OVERWEIGHT_PARTS:
							{
								eStr = "OVERWEIGHT";
							}
							break;

							case SaveData.ITEM_ERROR_CODE.FAIL:
							default:
							{
								eStr = "ERROR";
							}
							break;
						}

						UIMessageBox.Show( 
							Localization.instance.Get( "MSG_FAILED_TO_MOUNT_TITLE" ),
							eStr,
							"OK",
							delegate( bool response ) { } );
					}
				}
			}
		}
	}

	void OnClickMount()
	{
		// Asks for confirmation first when the next machine already uses the selected part; the
		// captured flag reaches MountItem only through the confirm callback in that case.
		bool bNextMachineIsUsing = SaveData.Instance.NextMachine.IsInUse( mSelectedInvenData.index );
		if ( bNextMachineIsUsing )
		{
			UIMessageBox.Show(
				Localization.instance.Get( "MSG_PART_IS_IN_USE_TITLE" ),
				Localization.instance.Get( "MSG_PART_IS_IN_USE_BODY" ),
				Localization.instance.Get( "MSG_YES" ),
				Localization.instance.Get( "MSG_NO" ),
				delegate( bool response ) 
				{
					if ( response )
					{
						MountItem( bNextMachineIsUsing );
					}
				} );
		}
		else
		{
			MountItem( bNextMachineIsUsing );
		}
	}

	void OnClickUnmount()
	{
		ClickUnmount();
	}

	/// <summary>
	/// Unmounts from the current machine if it uses the part, otherwise from the next machine;
	/// isSell suppresses the unmount sound so a sale plays only the sell sound.
	/// </summary>
	void ClickUnmount( bool isSell = false )
	{
		// Try to obtain target machine index.
		bool bCurMachineIsUsing = SaveData.Instance.CurMachine.IsInUse( mSelectedInvenData.index );
		int machineIndex = bCurMachineIsUsing ? SaveData.Instance.CurMachineIndex : SaveData.Instance.NextMachineIndex;

		// Execute unmount.
		if ( SaveData.Instance.UnmountItem( mSelectedInvenData.index, machineIndex ) )
		{
			if ( !isSell )
			{
				NGUITools.PlaySound( unmountSound );
			}

			// Remove owner name.
			UILabel uiLabel = MwUtil.FindChildRecursive( mSelectedListItem.transform, "InUse" ).gameObject.GetComponent< UILabel >();
			uiLabel.text = string.Empty;

			// save data.
			SaveData.Instance.Save();

			if ( sceneScriptContainer != null )
			{
				// Slot panels show the current machine, so they are refreshed only when that
				// machine lost the part.
				if ( bCurMachineIsUsing )
				{
					// Refresh unmounted part slot panel.
					switch ( mSelectedInvenData.type )
					{
						case SItemData.PART_TYPE.WEAPON:
						{
							// Refresh weapon slot panel.
							sceneScriptContainer.SendMessage( "OnRefreshWeaponSlotPanel" );
						}
						break;

						case SItemData.PART_TYPE.POWER:
						{
							// Refresh power slot panel.
							sceneScriptContainer.SendMessage( "OnRefreshPowerSlotPanel" );
						}
						break;

						case SItemData.PART_TYPE.FCS:
						{
							// Refresh FCS slot panel.
							sceneScriptContainer.SendMessage( "OnRefreshFCSSlotPanel" );
						}
						break;

						case SItemData.PART_TYPE.UTIL:
						{
							// Refresh util slot panel.
							sceneScriptContainer.SendMessage( "OnRefreshUtilSlotPanel" );
						}
						break;
					}
				}

				// Remove model.
				switch ( mSelectedInvenData.type )
				{
					// If a body is unmounted, the arm is unmounted as well. So reload its game object without the arm.
					case SItemData.PART_TYPE.MIN:
					case SItemData.PART_TYPE.LOWER:
					{
						// Remove model.
						sceneScriptContainer.SendMessage( "OnDestroyModel", machineIndex );
					}
					break;

					// If a weapon is unmounted, reload its model state.
					case SItemData.PART_TYPE.WEAPON:
					{
						// Remove and reload model.
						sceneScriptContainer.SendMessage( "OnRefreshWeaponModel", machineIndex );
					}
					break;
				}
			}

			if ( sceneScriptContainer != null )
			{
				sceneScriptContainer.SendMessage( "OnClosePreviewPanel", false );
				sceneScriptContainer.SendMessage( "OnRefreshDashboard" );
			}
		}
	}

	void OnClickSell()
	{
		SItemData itemData;
		if ( SaveData.Instance.GetItemDataByInventoryIndex( mSelectedInvenData.index, out itemData ) )
		{
			var itemInfo = ItemManager.Instance.GetItemByIndex( itemData.type, itemData.index );
			if ( itemInfo != null )
			{
				// Integer division truncates: a price of 1250 sells for 125, and a price of 9
				// sells for 0.
				int sellPrice = itemInfo.price / 10;

				// Alert user.
				UIMessageBox.Show(
					Localization.instance.Get( "MSG_SELL_PART_TITLE" ),
					string.Format( Localization.instance.Get( "MSG_SELL_PART_BODY" ), sellPrice.ToString() ),
					Localization.instance.Get( "MSG_YES" ),
					Localization.instance.Get( "MSG_NO" ),
					delegate( bool response )
					{
						// mSelectedInvenData is read when the user answers, while itemData and
						// sellPrice were taken when the box opened.
						if ( response )
						{
							// Unmounts quietly first; if the part was not mounted, this does
							// nothing and the erase below still runs.
							ClickUnmount( true );

							// Try to erase item from inventory.
							if ( SaveData.Instance.EraseItemFromInventory( mSelectedInvenData.index ) )
							{
								NGUITools.PlaySound( sellSound );

								SaveData.Instance.Gold += sellPrice;

								// Save data.
								SaveData.Instance.Save();

								// Rebuilds the list of the sold part's category, with false so no
								// preview-close sound plays over the sell sound.
								switch ( itemData.type )
								{
									case SItemData.PART_TYPE.MIN:
									{
										ClickUpperPart( false );
									}
									break;

									case SItemData.PART_TYPE.LOWER:
									{
										ClickLowerPart( false );
									}
									break;

									case SItemData.PART_TYPE.WEAPON:
									{
										ClickWeaponPart( false );
									}
									break;

									case SItemData.PART_TYPE.POWER:
									{
										ClickPowerPart( false );
									}
									break;

									case SItemData.PART_TYPE.FCS:
									{
										ClickFCSPart( false );
									}
									break;

									case SItemData.PART_TYPE.UTIL:
									{
										ClickUtilPart( false );
									}
									break;
								}

								if ( sceneScriptContainer != null )
								{
									sceneScriptContainer.SendMessage( "OnRefreshDashboard" );
									sceneScriptContainer.SendMessage( "RefreshInfoPanel" );
								}
							}
						}
					} );
			}
		}
	}

	void Update()
	{}
}
