/*
 * Runs the cash exchange panel. Awake instantiates the prefab once, finds its value labels and
 * wires its buttons. Show stores the scene object, reloads cash from SaveData, tweens the panel in
 * and turns on the dimmer. The unit buttons move cash from a working balance into a staged amount
 * and accumulate the gold and XP it buys. Only a confirmed exchange writes to SaveData, then
 * closes the panel and sends RefreshInfoPanel to the scene object.
 */
using UnityEngine;

[AddComponentMenu("MW Scripts/UI/Exchange Cash")]
public class UIExchangeCash : MonoBehaviour {
	
	/// <summary>
	/// Filled by Instance on first lookup; stays null until a scene object is found.
	/// </summary>
	private static UIExchangeCash instance = null;
	
	public GameObject prefabExchangeCash;

	private GameObject mGOSceneScript;
	private GameObject mMenuRoot;

	/// <summary>
	/// Exchange rates: each MC_UNIT (10) staged buys 200 gold or 100 XP.
	/// </summary>
	private readonly int MC_UNIT = 10;
	private readonly int MC_UNIT_TO_GOLD = 200;
	private readonly int MC_UNIT_TO_XP = 100;
	/// <summary>
	/// mMC is cash not yet staged, mMC4Exc is the staged amount, and mGold and mXP are what that
	/// amount buys. All four are working values; SaveData changes only when an exchange is
	/// confirmed.
	/// </summary>
	private int mMC;
	private int mMC4Exc;
	private int mGold;
	private int mXP;

	private UILabel mLblMC;
	private UILabel mLblMC4Exc;
	private UILabel mLblGold;
	private UILabel mLblXP;

	private UIDimmer mUIDimmer = new UIDimmer();

	void Awake()
	{
		// Without the prefab no panel is built, and Show then does nothing.
		if (null == mMenuRoot && null != prefabExchangeCash)
		{
			mMenuRoot = NGUITools.AddChild(gameObject, prefabExchangeCash);
			mMenuRoot.transform.localPosition = new Vector3(0.0f, 0.0f, -50.0f);
			
			Transform tr;
			tr = MwUtil.FindChildRecursive(mMenuRoot.transform, "ValueMC");
			if (null != tr)
			{
				mLblMC = tr.GetComponent<UILabel>();
			}
			tr = MwUtil.FindChildRecursive(mMenuRoot.transform, "ValueMC4Exc");
			if (null != tr)
			{
				mLblMC4Exc = tr.GetComponent<UILabel>();
			}
			tr = MwUtil.FindChildRecursive(mMenuRoot.transform, "ValueGold");
			if (null != tr)
			{
				mLblGold = tr.GetComponent<UILabel>();
			}
			tr = MwUtil.FindChildRecursive(mMenuRoot.transform, "ValueXP");
			if (null != tr)
			{
				mLblXP = tr.GetComponent<UILabel>();
			}
			
			tr = MwUtil.FindChildRecursive(mMenuRoot.transform, "BtnClose");
			if (null != tr)
			{
				UIEventListener.Get(tr.gameObject).onClick += OnButtonClose;
			}
			tr = MwUtil.FindChildRecursive(mMenuRoot.transform, "BtnGoldExchange");
			if (null != tr)
			{
				UIEventListener.Get(tr.gameObject).onClick += OnButtonGoldExchange;
			}
			tr = MwUtil.FindChildRecursive(mMenuRoot.transform, "BtnXPExchange");
			if (null != tr)
			{
				UIEventListener.Get(tr.gameObject).onClick += OnButtonXPExchange;
			}
			tr = MwUtil.FindChildRecursive(mMenuRoot.transform, "BtnBuyMC");
			if (null != tr)
			{
				UIEventListener.Get(tr.gameObject).onClick += OnButtonBuyMC;
			}
			tr = MwUtil.FindChildRecursive(mMenuRoot.transform, "BtnMCReset");
			if (null != tr)
			{
				UIEventListener.Get(tr.gameObject).onClick += OnButtonMCReset;
			}
			
			tr = MwUtil.FindChildRecursive(mMenuRoot.transform, "BtnMCUnit");
			if (null != tr)
			{
				UIEventListener.Get(tr.gameObject).onClick += OnButtonMCUnit;
				// The first UILabel under the button, inactive ones included, shows the button's
				// increment, e.g. +50 for the 5x button.
				UILabel[] labels = tr.GetComponentsInChildren<UILabel>(true);
				if (0 < labels.Length)
				{
					labels[0].text = "+" + MC_UNIT.ToString();
				}
			}
			tr = MwUtil.FindChildRecursive(mMenuRoot.transform, "BtnMCUnit5x");
			if (null != tr)
			{
				UIEventListener.Get(tr.gameObject).onClick += OnButtonMCUnit5x;
				UILabel[] labels = tr.GetComponentsInChildren<UILabel>(true);
				if (0 < labels.Length)
				{
					labels[0].text = "+" + (MC_UNIT * 5).ToString();
				}
			}
			tr = MwUtil.FindChildRecursive(mMenuRoot.transform, "BtnMCUnit10x");
			if (null != tr)
			{
				UIEventListener.Get(tr.gameObject).onClick += OnButtonMCUnit10x;
				UILabel[] labels = tr.GetComponentsInChildren<UILabel>(true);
				if (0 < labels.Length)
				{
					labels[0].text = "+" + (MC_UNIT * 10).ToString();
				}
			}
			tr = MwUtil.FindChildRecursive(mMenuRoot.transform, "BtnMCUnit50x");
			if (null != tr)
			{
				UIEventListener.Get(tr.gameObject).onClick += OnButtonMCUnit50x;
				UILabel[] labels = tr.GetComponentsInChildren<UILabel>(true);
				if (0 < labels.Length)
				{
					labels[0].text = "+" + (MC_UNIT * 50).ToString();
				}
			}
			tr = MwUtil.FindChildRecursive(mMenuRoot.transform, "BtnMCUnit100x");
			if (null != tr)
			{
				UIEventListener.Get(tr.gameObject).onClick += OnButtonMCUnit100x;
				UILabel[] labels = tr.GetComponentsInChildren<UILabel>(true);
				if (0 < labels.Length)
				{
					labels[0].text = "+" + (MC_UNIT * 100).ToString();
				}
			}
		}
	}

	// Use this for initialization
	void Start () {
		// The dimmer starts hidden and is shown only by Show.
		mUIDimmer.Init(-25.0f);
		mUIDimmer.SetActive(false);
	}
	
	void OnButtonClose(GameObject go)
	{
		// Closing only fades the panel's alpha to zero and hides the dimmer; the panel object
		// itself is not deactivated.
		UIPanelAlphaEx panel = mMenuRoot.GetComponent<UIPanelAlphaEx>();
		panel.alpha = 0.0f;
		panel.RefreshWidgetsInChildren();
		
		mUIDimmer.SetActive(false);
	}
	
	void OnButtonGoldExchange(GameObject go)
	{
		// Nothing happens until at least one unit is staged.
		if (0 < mMC4Exc)
		{
			UIMessageBox.Show(
				Localization.instance.Get("MSG_EXCHANGE_GOLD_TITLE"),
				string.Format(Localization.instance.Get("MSG_EXCHANGE_GOLD_BODY"),
					mMC4Exc.ToString(), mGold.ToString()),
				Localization.instance.Get("MSG_YES"), Localization.instance.Get("MSG_NO"), delegate(bool response) {
					if (response)
					{
						// The reward is granted and saved only if ConsumeCash succeeds. Once the
						// player answers yes, the panel closes and the scene is refreshed either
						// way.
						if (SaveData.Instance.ConsumeCash(mMC4Exc))
						{
							SaveData.Instance.Gold += mGold;
							SaveData.Instance.Save();
						}
						OnButtonClose(go); // close
						if (null != mGOSceneScript) // refresh gold
						{
							mGOSceneScript.SendMessage("RefreshInfoPanel");
						}
					}
				});
		}
	}

	/// <summary>
	/// Same flow as the gold exchange, but the reward goes to SaveData.Instance.Points.
	/// </summary>
	void OnButtonXPExchange(GameObject go)
	{
		if (0 < mMC4Exc)
		{
			UIMessageBox.Show(
				Localization.instance.Get("MSG_EXCHANGE_XP_TITLE"),
				string.Format(Localization.instance.Get("MSG_EXCHANGE_XP_BODY"), 
					mMC4Exc.ToString(), mXP.ToString()),
				Localization.instance.Get("MSG_YES"), Localization.instance.Get("MSG_NO"), delegate(bool response) {
					if (response)
					{
						if (SaveData.Instance.ConsumeCash(mMC4Exc))
						{
							SaveData.Instance.Points += mXP;
							SaveData.Instance.Save();
						}
						OnButtonClose(go); // close
						if (null != mGOSceneScript) // refresh xp
						{
							mGOSceneScript.SendMessage("RefreshInfoPanel");
						}
					}
				});
		}
	}

	void OnButtonBuyMC(GameObject go)
	{
		UIInAppStore.Instance.Show(mGOSceneScript);
	}

	/// <summary>
	/// Needs all four value labels from Awake. N0 prints whole numbers with group separators, e.g.
	/// 12000 as 12,000 under an English culture.
	/// </summary>
	void RefreshLabels()
	{
		mLblMC.text = mMC.ToString("N0");
		mLblMC4Exc.text = mMC4Exc.ToString("N0");
		mLblGold.text = mGold.ToString("N0");
		mLblXP.text = mXP.ToString("N0");
	}

	void OnButtonMCReset(GameObject go)
	{
		// Discards anything staged by reloading the working balance from saved cash.
		mMC = SaveData.Instance.Cash;
		mMC4Exc = 0;
		mGold = 0;
		mXP = 0;
		RefreshLabels();
		
		if (null != mGOSceneScript)
		{
			mGOSceneScript.SendMessage("RefreshInfoPanel");
		}
	}

	bool AddMCUnit(int multi=1)
	{
		// The whole step is refused if unstaged cash can't cover it. With mMC 40, the 5x step
		// needs 50, fails, and changes nothing. The 1x step succeeds and gives mMC 30, mMC4Exc 10,
		// mGold 200, mXP 100.
		if (MC_UNIT * multi > mMC) return false;
		
		mMC -= MC_UNIT * multi;
		mMC4Exc += MC_UNIT * multi;
		mGold += MC_UNIT_TO_GOLD * multi;
		mXP += MC_UNIT_TO_XP * multi;

		return true;
	}

	void OnButtonMCUnit(GameObject go)
	{
		if (AddMCUnit())
		{
			RefreshLabels();
		}
	}
	
	void OnButtonMCUnit5x(GameObject go)
	{
		if (AddMCUnit(5))
		{
			RefreshLabels();
		}
	}
	
	void OnButtonMCUnit10x(GameObject go)
	{
		if (AddMCUnit(10))
		{
			RefreshLabels();
		}
	}
	
	void OnButtonMCUnit50x(GameObject go)
	{
		if (AddMCUnit(50))
		{
			RefreshLabels();
		}
	}
	
	void OnButtonMCUnit100x(GameObject go)
	{
		if (AddMCUnit(100))
		{
			RefreshLabels();
		}
	}
	
	public void Show(GameObject goSceneScript)
	{
		// Kept so the exchanges, the reset and the store can send messages back to the scene.
		mGOSceneScript = goSceneScript;
		if (null != mMenuRoot)
		{
			// validate mc
			OnButtonMCReset(null);

			NGUITools.SetActive(mMenuRoot, true);

			float duration = 0.3f;
			// Two tweens run together for 0.3 s: one grows the vertical scale from 0.1 to 1, the
			// other fades the panel alpha from 0 to 1.
			iTween.ValueTo(mMenuRoot, 
				iTween.Hash(
					"from", 0.1f,
					"to", 1.0f,
					"time", duration,
					"onupdate", (System.Action<float>)((float y) => {
						mMenuRoot.transform.localScale = new Vector3(mMenuRoot.transform.localScale.x, y, mMenuRoot.transform.localScale.z);
					}),
					"easetype", iTween.EaseType.easeOutQuint						
					)
				);
			
			iTween.ValueTo(mMenuRoot, 
				iTween.Hash(
					"from", 0.0f,
					"to", 1.0f,
					"time", duration,
					"onupdate", (System.Action<float>)((float x) => {
						mMenuRoot.GetComponent<UIPanelAlphaEx>().alpha = x;
					}),
					"easetype", iTween.EaseType.easeOutQuint						
					)
				);

			Transform tr = MwUtil.FindChildRecursive(mMenuRoot.transform, "Description");
			if (null != tr)
			{
				UILabel label = tr.GetComponent<UILabel>();
				if (null != label)
				{
					// The template receives the unit size and both rates as its three format
					// arguments.
					label.text = string.Format(Localization.instance.Get("EXC_MC_DESC"),
						MC_UNIT.ToString("N0"), MC_UNIT_TO_GOLD.ToString("N0"), MC_UNIT_TO_XP.ToString("N0"));
				}
			}

			mUIDimmer.SetActive(true);
		}
	}
	
	// refresh the mc (used to refresh purchased mc)
	public void RefreshMC()
	{
		// Only resets while the panel exists and is active, so the staged amounts are rebuilt from
		// the new cash total.
		if (null != mMenuRoot)
		{
			if (NGUITools.GetActive(mMenuRoot))
			{
				OnButtonMCReset(null);
			}
		}
	}
	
	/// <summary>
	/// Finds the first UIExchangeCash in the scene on first access. If none exists, it logs,
	/// returns null and searches again on the next access.
	/// </summary>
	public static UIExchangeCash Instance
	{
		get
		{
			if(null == instance) {
				instance = (UIExchangeCash) FindObjectOfType(typeof(UIExchangeCash));
				if (null == instance) {
					Debug.Log("Failed to get UIExchangeCash.Instance");
				}
			}
			return instance;
		}
	}
}
