/*
 * Panel for saving game data to the cloud, loading it back and deleting the local save. Awake
 * builds the panel from prefabCloudSave and wires its buttons, and Show and Hide toggle it
 * together with a dimmer. Save and load set IsBusy, show a waiting message box and pass a
 * completion callback to SaveData. Those callbacks clear IsBusy, close the waiting box and report
 * the result. Load and erase first ask for confirmation through a two-button message box.
 */
using UnityEngine;

[AddComponentMenu("MW Scripts/UI/Cloud Save")]
public class UICloudSave: MonoBehaviour
{
	static public UICloudSave Instance
	{
		get
		{
			// The scene lookup repeats on each access while nothing is found.
			if (UICloudSave.instance == null)
			{
				UICloudSave.instance = UnityEngine.Object.FindObjectOfType(typeof (UICloudSave)) as UICloudSave;
				if (UICloudSave.instance == null)
				{
					UnityEngine.Debug.Log("Failed to get UICloudSave.Instance");
				}
			}
			return UICloudSave.instance;
		}
	}
	public bool IsShow {get; private set;}
	public bool IsBusy {get; private set;}
	public GameObject prefabCloudSave;
    void Awake()
    {
		this.IsShow = false;
		this.IsBusy = false;
		// Without a prefab, the panel is never created and Show does nothing.
		if (this.mCloudSaveRoot == null && this.prefabCloudSave != null)
		{
			this.mCloudSaveRoot = NGUITools.AddChild(this.gameObject, this.prefabCloudSave);
			// The panel sits at z -150, and the dimmer at -125 (set in Start).
			this.mCloudSaveRoot.transform.localPosition = new Vector3(0f, 0f, -150f);
			Transform t;
			t = MwUtil.FindChildRecursive(this.mCloudSaveRoot.transform, "BtnSaveToCloud");
			if (t != null)
			{
				UIEventListener.Get(t.gameObject).onClick += this.OnButtonSaveToCloud;
			}
			t = MwUtil.FindChildRecursive(this.mCloudSaveRoot.transform, "BtnLoadFromCloud");
			if (t != null)
			{
				UIEventListener.Get(t.gameObject).onClick += this.OnButtonLoadFromCloud;
			}
			t = MwUtil.FindChildRecursive(this.mCloudSaveRoot.transform, "BtnEraseLocal");
			if (t != null)
			{
				UIEventListener.Get(t.gameObject).onClick += this.OnButtonEraseLocalSave;
			}
			t = MwUtil.FindChildRecursive(this.mCloudSaveRoot.transform, "LabelTime");
			if (t != null)
			{
				UILabel[] uL = t.GetComponentsInChildren<UILabel>(true);
				if (uL.Length > 0)
				{
					this.mLabelDateTime = uL[0];
				}
			}
			t = MwUtil.FindChildRecursive(this.mCloudSaveRoot.transform, "BtnClose");
			if (t != null)
			{
				UIEventListener.Get(t.gameObject).onClick += this.OnButtonClose;
			}
			// The panel is built hidden; Show activates it.
			NGUITools.SetActive(this.mCloudSaveRoot, false);
		}
	}
	void Start()
	{
		this.mUIDimmer.Init(-125f);
		this.mUIDimmer.SetActive(false);
	}
	void OnButtonClose(GameObject go)
	{
		this.Hide();
	}
	void SaveCloudDataComplete(bool success)
	{
		this.IsBusy = false;
		UIMessageBox.Hide();
		if (success)
		{
			// On success, the completion text is shown using the current time.
			this.FetchCloudModDateComplete(System.DateTime.Now);
		}
		else
		{
			UIMessageBox.Show("NOTICE", Localization.instance.Get("CLOUD_SAVE_FAILED_MSG_BODY"), "OK", delegate(bool response){
					return;
				});
		}
	}
	/// on save to cloud button clicked : display message box
	void OnButtonSaveToCloud(GameObject go)
	{
		// SaveCloudDataComplete closes this waiting box once SaveData reports back.
		this.IsBusy = true;
		UIMessageBox.Show(Localization.instance.Get("MSG_WAITING_FOR_CLOUD_BODY"), delegate(bool response){
				return;
			});
		SaveData.Instance.SaveToCloud(new SaveData.CloudDataSaveComplete(this.SaveCloudDataComplete));
	}
	void LoadCloudDataComplete(bool success)
	{
		this.IsBusy = false;
		UIMessageBox.Hide();
		if (success)
		{
			UIMessageBox.Show("NOTICE", Localization.instance.Get("CLOUD_LOAD_SUCCESS_MSG_BODY"), "OK", delegate(bool response){
					return;
				});
		}
		else
		{
			UIMessageBox.Show("NOTICE", Localization.instance.Get("CLOUD_LOAD_FAILED_MSG_BODY"), "OK", delegate(bool response){
					return;
				});
		}
	}
	/// on load from cloud button clicked : display message box
	void OnButtonLoadFromCloud(GameObject go)
	{
		UIMessageBox.Show(Localization.instance.Get("CLOUD_LOAD_FROM"), Localization.instance.Get("CLOUD_LOAD_MSG_BODY"), Localization.instance.Get("MSG_CONFIRM"), Localization.instance.Get("MSG_CANCEL"), delegate(bool response){
				// Only the confirm answer starts the load; cancel just closes the dialog.
				if (response)
				{
					this.IsBusy = true;
					UIMessageBox.Show(Localization.instance.Get("MSG_WAITING_FOR_CLOUD_BODY"), delegate(bool response2){
							return;
						});
					SaveData.Instance.LoadFromCloud(new SaveData.CloudDataLoadComplete(this.LoadCloudDataComplete));
				}
				return;
			});
	}
	/// erase local save data : display message box
	void OnButtonEraseLocalSave(GameObject go)
	{
		UIMessageBox.Show(Localization.instance.Get("MSG_ERASE_DATA_TITLE"), Localization.instance.Get("MSG_ERASE_DATA_BODY"), Localization.instance.Get("MSG_CONFIRM"), Localization.instance.Get("MSG_CANCEL"), delegate(bool response){
				if (response)
				{
					// Deletes only the file save0 under persistentDataPath; if the file is
					// missing, nothing happens.
					string filePath = Application.persistentDataPath + "/save0";
					if (System.IO.File.Exists(filePath))
					{
						System.IO.File.Delete(filePath);
					}
				}
				return;
			});
	}
	void FetchCloudModDateComplete(System.DateTime dt)
	{
		this.IsBusy = false;
		// The time passed in is not shown; the label gets the localized completion text instead.
		this.mLabelDateTime.text = Localization.instance.Get("CLOUD_SAVE_COMPLETE");
		UIMessageBox.Hide();
	}
	/// show
	public void Show()
	{
		if (this.mCloudSaveRoot != null)
		{
			this.IsShow = true;
			NGUITools.SetActive(this.mCloudSaveRoot, true);
			// Resets the label each time the panel opens.
			this.mLabelDateTime.text = "CLOUD DATA";
			this.mUIDimmer.SetActive(true);
		}
	}
	/// hide
	public void Hide()
	{
		this.IsShow = false;
		// Closing also clears IsBusy, even if a save or load has not reported back yet.
		this.IsBusy = false;
		NGUITools.SetActive(this.mCloudSaveRoot, false);
		this.mUIDimmer.SetActive(false);
	}
	private GameObject mCloudSaveRoot;
	private UILabel mLabelDateTime;
	static UICloudSave instance = null;
	/// <summary>
	/// Created with the component; Start sets its depth and hides it.
	/// </summary>
	UIDimmer mUIDimmer = new UIDimmer();
}
