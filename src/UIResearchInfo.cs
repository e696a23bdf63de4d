/*
 * Shows the detail panel for one research-tree entry. OnResearchInfo receives a ResearchTreeItem
 * and clears the previous preview models and stat rows. It then builds a preview model under the
 * scene-root PreviewRoot, aims PreviewCamera at it, and fills header/value label rows for either
 * an upper-plus-lower frame or a single weapon, power, FCS or util part. Last, it chooses a
 * ResearchState, and RefreshButtonAndCost rewires the action button and cost line for that state.
 * Awake caches every widget and scene object these steps use, so it has to run before the first
 * OnResearchInfo call.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("MW Scripts/UI/Research Info")]
public class UIResearchInfo : MonoBehaviour {
    /// <summary>
    /// Chosen at the end of OnResearchInfo from the item's developed flag and cash cost. Each value
    /// maps to one button handler name, button caption and currency in RefreshButtonAndCost.
    /// </summary>
    public enum ResearchState {
        BeforeDevelop,
        CanBuy,  //获得Gold即可购买
        NeedDevelopAndBuyAtStore, //需要Develop并且前往Store购买
    }

    /// <summary>
    /// Receives OnCloseResearchInfo when the panel is closed; if it is null, that notification is
    /// skipped.
    /// </summary>
    public GameObject sceneScriptContainer;
    /// <summary>
    /// Target of the action button's message, and receiver of OnRestrictWithinPanel and
    /// ClearSelectedItem on close.
    /// </summary>
    public GameObject researchRoot;

    /// <summary>
    /// Found by absolute path at the scene root. Every preview model is parented under it so that
    /// OnClearPreviewPart can remove them all at once.
    /// </summary>
    GameObject mPreviewRoot;
    GameObject mPreviewCamera;

    GameObject mPreviewImage;
    Transform mTrPreviewDescRoot;

    UILabel mLabelName;
    UILabel mLabelDescription;

    /// <summary>
    /// Captured from the first stat row in Awake. They are restored on every row before a new item
    /// is shown, because some branches shrink labels to 0.8 or 0.6 of these values.
    /// </summary>
    Vector3 mDefaultHeadLabelScale;
    Vector3 mDefaultValueLabelScale;

    /// <summary>
    /// The first UIButtonMessage child named "Button". Its target, trigger and function name are
    /// rewritten for each state.
    /// </summary>
    UIButtonMessage mBtnMsg;

    UILabel mCostLabel;
    UILabel mCostValue;

    UILabel mIsDevelopedLabel;

    /// <summary>
    /// Ordered by the numeric suffix in the child names, so index 0 is row 1. The frame and weapon
    /// branches index rows 0 to 5 directly, and the other branches use fewer rows.
    /// </summary>
    List<UISprite> mIcons = new List<UISprite>();
    List<UILabel> mLabels = new List<UILabel>();
    List<UILabel> mHeadLabels = new List<UILabel>();

    /// <summary>
    /// Cost amounts copied from the item and shown by RefreshButtonAndCost. In the single-part
    /// branch, mGold is replaced by the part's price.
    /// </summary>
    int mPoints;
    internal static readonly Color PositiveColor = new Color(0, 1, 0);
    internal static readonly Color NegativeColor = new Color(1, 0, 0);
    int mCash;
    int mGold;

    void Awake()
    {
        // Each named child is dereferenced at once, and GetComponentsInChildren(true)[0] takes the
        // first label under it, including inactive ones.
        mPreviewImage = MwUtil.FindChildRecursive(transform, "ResearchPreviewImage").gameObject;
        mLabelName = MwUtil.FindChildRecursive(transform, "Name").GetComponentsInChildren<UILabel>(true)[0];
        mLabelDescription = MwUtil.FindChildRecursive(transform, "Description").GetComponentsInChildren<UILabel>(true)[0];
        mTrPreviewDescRoot = MwUtil.FindChildRecursive(transform, "PreviewDescRoot");

        // A leading slash makes GameObject.Find match only root-level objects, and Find returns
        // only active objects.
        mPreviewRoot = GameObject.Find("/PreviewRoot");
        mPreviewCamera = GameObject.Find("/PreviewCamera");

        // The outer index picks the name "DescIcon(i+1)", so the list comes out in suffix order
        // whatever the hierarchy order is. For example, children ordered DescIcon3, DescIcon1,
        // DescIcon2 end up as 1, 2, 3. The break adds a name only once, and the search stops
        // trying suffixes once the sprite count is reached.
        UISprite[] icons = mTrPreviewDescRoot.GetComponentsInChildren<UISprite>(true);
        for (int i = 0; i < icons.Length; ++i) {
            foreach (var x in icons) {
                if (x.name == "DescIcon" + (i + 1).ToString()) {
                    mIcons.Add(x);
                    break;
                }
            }
        }

        // One pass fills both the value labels "DescLabelN" and the headers "DescLabelHeaderN".
        // The loop bound is the total label count under the root, which covers every suffix. There
        // is no break here, so every label with a matching name is added. Row 1 supplies the
        // default scales.
        UILabel[] labels = mTrPreviewDescRoot.GetComponentsInChildren<UILabel>(true);
        for (int i = 0; i < labels.Length; ++i) {
            foreach (var x in labels) {
                if (x.name == "DescLabel" + (i + 1).ToString()) {
                    mLabels.Add(x);
                    if (i == 0) {
                        mDefaultValueLabelScale = x.transform.localScale;
                    }
                }
                else if (x.name == "DescLabelHeader" + (i + 1).ToString()) {
                    mHeadLabels.Add(x);
                    if (i == 0) {
                        mDefaultHeadLabelScale = x.transform.localScale;

                    }
                }
            }
        }

        // CostLabel shows the currency name and CostValue the amount. Either can stay null, and
        // RefreshButtonAndCost checks both before use.
        Transform cost = MwUtil.FindChildRecursive(transform, "CostDescRoot");
        UILabel[] costLabels = cost.GetComponentsInChildren<UILabel>(true);
        foreach (UILabel x in costLabels) {
            if (x.name == "CostLabel")
                mCostLabel = x;
            else if (x.name == "CostValue")
                mCostValue = x;
        }
        UIButtonMessage[] btns = transform.GetComponentsInChildren<UIButtonMessage>(true);
        foreach (UIButtonMessage x in btns) {
            if (x.name == "Button") {
                mBtnMsg = x;
                break;
            }
        }

        // This label is optional. When it is absent, the developed text is simply never shown.
        Transform isDevelopLabelTrans = MwUtil.FindChildRecursive(transform, "LabelDeveloped");
        if (isDevelopLabelTrans != null) {
            mIsDevelopedLabel = isDevelopLabelTrans.GetComponentsInChildren<UILabel>(true)[0];
        }
    }
    void Start()
    {

    }
    void Update()
    {

    }

    /// <summary>
    /// The explicit cast throws InvalidCastException if obj is not a ResearchTreeItem.
    /// </summary>
    void OnResearchInfo(object obj)
    {
        // The old preview and all rows are reset first, so that nothing left over from a previous
        // item survives. For example, after a weapon fills six rows, a util part that writes only
        // WEIGHT would otherwise leave five stale rows.
        OnClearPreviewPart();

        foreach (var icon in mIcons) {
            icon.spriteName = "none";
        }
        foreach (var lable in mLabels) {
            lable.text = string.Empty;
            lable.transform.localScale = mDefaultValueLabelScale;
        }

        foreach (var lable in mHeadLabels) {
            lable.text = string.Empty;
            lable.transform.localScale = mDefaultHeadLabelScale;
        }

        var item = (ResearchTreeItem)obj;
        // These are the defaults from the research entry. The single-part branch overwrites name,
        // description and gold with the part's own data.
        mLabelName.text = item.Name;
        mLabelDescription.text = Localization.instance.Get(item.DescriptionID);
        mPoints = item.Points;
        mCash = item.Cash;
        mGold = item.Gold;

        // Counts the upper and lower parts. Exactly two selects the whole-frame preview: [UPPER,
        // LOWER] gives n = 2. [UPPER, UPPER, LOWER] gives n = 3, which falls through to the
        // single-part branch using Items[0].
        int n = 0;
        foreach (var x in item.Items) {
            if (x.type == SItemData.PART_TYPE.UPPER || x.type == SItemData.PART_TYPE.LOWER)
                ++n;
        }

        if (n == 2) {
            float ap = 0;
            int weaponSlots = 0;
            float speed = 0;
            float dexterity = 0;
            float upperMass = 0;
            float loadage = 0;

            // The frame is turned 20 degrees about the vertical axis and placed at the preview
            // root's origin.
            Vector3 pos = Vector3.zero;
            Quaternion rot = new Quaternion();
            rot = Quaternion.AngleAxis(20, Vector3.up);
            // The base model comes from Resources. Each part's type and index are then handed to
            // hangar.LoadModel on that instance. Only the first LOWER and the first UPPER are
            // used, because of the breaks.
            GameObject modelShow = Instantiate(Resources.Load("mechPreset/BasePlayerModel") as GameObject, Vector3.zero, Quaternion.identity) as GameObject;
            modelShow.name = "researchPreview";
            foreach (var x in item.Items) {
                if (x.type == SItemData.PART_TYPE.LOWER) {
                    hangar.LoadModel(modelShow, x.type, x.index, 0);
                    var lower = ItemManager.Instance.GetItemByIndex(x.type, x.index) as LowPartInfo;
                    if (lower != null) {
                        // AP is summed across both parts, since the upper part adds to the lower
                        // value: lower 300 plus upper 200 shows 500. Every other stat comes from a
                        // single part.
                        ap = lower.ap;
                        speed = lower.speed;
                        dexterity = lower.dex;
                        loadage = lower.supportWeight;
                    }
                    break;
                }
            }
            foreach (var x in item.Items) {
                if (x.type == SItemData.PART_TYPE.UPPER) {
                    hangar.LoadModel(modelShow, x.type, x.index, 0);
                    var lower = ItemManager.Instance.GetItemByIndex(x.type, x.index) as HighPartInfo;
                    if (lower != null) {
                        ap += lower.ap;
                        weaponSlots = lower.weaponJointNum;
                        upperMass = lower.weight;
                    }
                    break;
                }
            }

            modelShow.transform.parent = mPreviewRoot.transform;
            modelShow.transform.localPosition = pos;
            modelShow.transform.localRotation = rot;
            // Height is the local y of the "high" child plus the height of its mesh bounds. The
            // frame is then scaled to a height of 5.6: for example, y = 2 and a bounds height of
            // 1.5 give 3.5, so the scale is 1.6.
            float bbox_height = 0;
            Transform inner_high = modelShow.transform.Find("high");
            if (inner_high != null) {
                bbox_height = inner_high.localPosition.y;
                Bounds bb = MwUtil.RecursiveMeshBB(inner_high.gameObject, false);
                bbox_height += bb.size.y;
            }

            // The camera sits 4.5 up and 10 back from the root's local position. It looks at a
            // point 2.5 above the root's world position.
            mPreviewCamera.transform.localPosition = mPreviewRoot.transform.localPosition + new Vector3(0, 4.5f, 10);
            mPreviewCamera.transform.rotation = Quaternion.LookRotation((mPreviewRoot.transform.position + new Vector3(0, 2.5f, 0)) - mPreviewCamera.transform.position);
            modelShow.transform.localScale = Vector3.one * (5.6f / bbox_height);

            // DestroyImmediate strips every AudioSource from the preview copy within this call,
            // rather than at the end of the frame.
            AudioSource[] comps = modelShow.GetComponentsInChildren<AudioSource>(true);
            foreach (var x in comps) {
                DestroyImmediate(x);
            }

            mHeadLabels[0].text = "AP";
            mHeadLabels[1].text = "WEAPON\nSLOTS";
            // Two-line headers are drawn at 0.8 of the default header scale so they fit the row.
            mHeadLabels[1].transform.localScale = mDefaultHeadLabelScale * 0.8f;
            mHeadLabels[2].text = "UPPER MASS";
            mHeadLabels[3].text = "SPEED";
            mHeadLabels[4].text = "DEXTERITY";
            mHeadLabels[5].text = "LOADAGE";

            // Float values are converted with the current culture's formatting.
            mLabels[0].text = ap.ToString();
            mLabels[1].text = weaponSlots.ToString();
            mLabels[2].text = upperMass.ToString();
            mLabels[3].text = speed.ToString();
            mLabels[4].text = dexterity.ToString();
            mLabels[5].text = loadage.ToString();
        }
        else if (item.Items.Count > 0) {
            // Only the first entry is previewed. Part types not handled by the switch keep the
            // part's name, description and price but get no model and no rows.
            var part = item.Items[0];
            var info = ItemManager.Instance.GetItemByIndex(part.type, part.index);
            if (info != null) {
                mLabelName.text = info.partName;
                mLabelDescription.text = info.Description;
                mGold = info.price;

                switch (part.type) {
                    case SItemData.PART_TYPE.WEAPON:
                        WeaponPartInfo winfo = info as WeaponPartInfo;
                        // The weapon prefab is loaded by prefabName. The instantiated copy's
                        // BaseWeapon supplies every stat except weight, which comes from the part
                        // info.
                        GameObject pfbModel = Resources.Load("parts/weapon/" + winfo.prefabName) as GameObject;
                        GameObject modelShow = Instantiate(pfbModel, pfbModel.transform.position, Quaternion.identity) as GameObject;

                        // RotateModel on the proxy spins it about the up axis. The weapon keeps
                        // its fixed 285-degree tilt inside the proxy.
                        GameObject rotate = new GameObject("RotateModelProxy");
                        rotate.transform.parent = mPreviewRoot.transform;
                        rotate.transform.localPosition = Vector3.zero;
                        rotate.transform.localRotation = Quaternion.identity;
                        modelShow.transform.parent = rotate.transform;
                        modelShow.transform.localRotation = Quaternion.Euler(285, 0, 0);
                        RotateModel rm = rotate.AddComponent<RotateModel>();
                        rm.axis = Vector3.up;
                        float bbox_max = 0;
                        Bounds weaponBB = MwUtil.RecursiveMeshBB(modelShow, false);
                        // The scale is 3.2 divided by the larger of the x and y extents, clamped
                        // to at least 0.7. An extent of 8 gives 0.4, which is raised to 0.7; an
                        // extent of 2 gives 1.6.
                        bbox_max = Mathf.Max(weaponBB.size.x, weaponBB.size.y);

                        mPreviewCamera.transform.localPosition = mPreviewRoot.transform.localPosition + new Vector3(0, 0, 10);
                        mPreviewCamera.transform.rotation = Quaternion.LookRotation((mPreviewRoot.transform.position + new Vector3(0, 0, 0)) - mPreviewCamera.transform.position);

                        float scaleAmt = Mathf.Max(3.2f / bbox_max, 0.7f);
                        modelShow.transform.localScale = Vector3.one * scaleAmt;

                        // The bounds were measured before scaling, so the centering offset built
                        // from their centre is multiplied by scaleAmt to stay in proportion.
                        Vector3 pos = new Vector3(0, -weaponBB.center.z, weaponBB.center.y);
                        modelShow.transform.localPosition = pos * scaleAmt;

                        var weapon = modelShow.GetComponent<BaseWeapon>();
                        mHeadLabels[0].text = "DAMAGE\nPER SECOND";
                        mHeadLabels[0].transform.localScale = mDefaultHeadLabelScale * 0.8f;
                        mHeadLabels[1].text = "ACCURACY";
                        mHeadLabels[2].text = "FIRE DELAY";
                        mHeadLabels[3].text = "POWER\nPER SECOND";
                        mHeadLabels[3].transform.localScale = mDefaultHeadLabelScale * 0.8f;
                        mHeadLabels[4].text = "TYPE";
                        mHeadLabels[5].text = "WEIGHT";

                        mLabels[0].text = weapon.damagePerSecond.ToString();
                        mLabels[1].text = weapon.Accuracy.ToString();
                        mLabels[2].text = weapon.fireDelay.ToString();
                        mLabels[3].text = weapon.useOfEnergyPerSecond.ToString();
                        string type = string.Empty;
                        // Any other weapon type leaves the text empty. The value label shrinks to
                        // 0.6 of the default scale for this row.
                        switch (weapon.weaponType) {
                            case BaseWeapon.EWeaponType.AMMO_TYPE: type = "AMMO"; break;
                            case BaseWeapon.EWeaponType.BEAM_TYPE: type = "BEAM"; break;
                            case BaseWeapon.EWeaponType.MISSILE_TYPE: type = "MISSILE"; break;
                        }
                        mLabels[4].text = type;
                        mLabels[4].transform.localScale = mDefaultValueLabelScale * 0.6f;
                        mLabels[5].text = winfo.weight.ToString();
                        break;
                    case SItemData.PART_TYPE.POWER:
                        // Power, FCS and util previews load from "parts/preview/<kind>/" plus
                        // PreviewPrefabName. If the prefab is missing, no model appears, but the
                        // rows are still filled. The scale is 3.2 over the largest of the three
                        // extents: 1.6 × 0.8 × 0.4 gives a scale of 2.
                        GameObject powerPrefab = Resources.Load("parts/preview/power/" + info.PreviewPrefabName) as GameObject;
                        if (powerPrefab != null) {
                            Quaternion rotation = Quaternion.Euler(290, 10, 20);
                            GameObject show = Instantiate(powerPrefab, powerPrefab.transform.position, rotation) as GameObject;
                            show.transform.parent = mPreviewRoot.transform;
                            show.transform.localPosition = Vector3.zero;
                            show.AddComponent<RotateModel>();
                            Bounds bb = MwUtil.RecursiveMeshBB(show, false);
                            float max = 0;
                            max = Mathf.Max(bb.size.x, bb.size.y);
                            max = Mathf.Max(max, bb.size.z);
                            // The camera sits 2.5 up and 10 back and looks straight at the root.
                            mPreviewCamera.transform.localPosition = mPreviewRoot.transform.localPosition + new Vector3(0, 2.5f, 10);
                            mPreviewCamera.transform.rotation = Quaternion.LookRotation((mPreviewRoot.transform.position + new Vector3(0, 0, 0)) - mPreviewCamera.transform.position);
                            show.transform.localScale = Vector3.one * (3.2f / max);
                        }

                        // Power parts use five rows, so row six keeps the blank text from the
                        // reset.
                        var power_info = info as PowerPartInfo;
                        mHeadLabels[0].text = "BOOST\nPOWER";
                        mHeadLabels[0].transform.localScale = mDefaultHeadLabelScale * 0.8f;
                        mHeadLabels[1].text = "BOOST\nRECHARGE";
                        mHeadLabels[1].transform.localScale = mDefaultHeadLabelScale * 0.8f;
                        mHeadLabels[2].text = "WEAPON\nPOWER";
                        mHeadLabels[2].transform.localScale = mDefaultHeadLabelScale * 0.8f;
                        mHeadLabels[3].text = "WEAPON\nRECHARGE";
                        mHeadLabels[3].transform.localScale = mDefaultHeadLabelScale * 0.8f;
                        mHeadLabels[4].text = "WEIGHT";


                        mLabels[0].text = power_info.boostPower.ToString();
                        mLabels[1].text = power_info.boostRechargeTime.ToString();
                        mLabels[2].text = power_info.weaponPower.ToString();
                        mLabels[3].text = power_info.weaponRechargeTime.ToString();
                        mLabels[4].text = power_info.weight.ToString();


                        break;
                    case SItemData.PART_TYPE.FCS:
                        GameObject fcsPrefab = Resources.Load("parts/preview/fcs/" + info.PreviewPrefabName) as GameObject;
                        if (fcsPrefab != null) {
                            Quaternion rotation = Quaternion.Euler(290, 10, 20);
                            GameObject show = Instantiate(fcsPrefab, fcsPrefab.transform.position, rotation) as GameObject;
                            show.transform.parent = mPreviewRoot.transform;
                            show.transform.localPosition = Vector3.zero;
                            show.AddComponent<RotateModel>();
                            Bounds bb = MwUtil.RecursiveMeshBB(show, false);
                            float max = 0;
                            max = Mathf.Max(bb.size.x, bb.size.y);
                            max = Mathf.Max(max, bb.size.z);
                            mPreviewCamera.transform.localPosition = mPreviewRoot.transform.localPosition + new Vector3(0, 2.5f, 10);
                            mPreviewCamera.transform.rotation = Quaternion.LookRotation((mPreviewRoot.transform.position + new Vector3(0, 0, 0)) - mPreviewCamera.transform.position);

                            show.transform.localScale = Vector3.one * (3.2f / max);
                        }

                        // FCS parts fill four rows; the remaining two stay blank.
                        var fcs_info = info as FCSPartInfo;
                        mHeadLabels[0].text = "RADAR\nRANGE";
                        mHeadLabels[0].transform.localScale = mDefaultHeadLabelScale * 0.8f;
                        mHeadLabels[1].text = "EFFECTIVE\nRANGE";
                        mHeadLabels[1].transform.localScale = mDefaultHeadLabelScale * 0.8f;
                        mHeadLabels[2].text = "HUD SIZE";
                        mHeadLabels[3].text = "WEIGHT";

                        mLabels[0].text = fcs_info.searchRange.ToString();
                        mLabels[1].text = fcs_info.aimingRange.ToString();
                        mLabels[2].text = fcs_info.hudSize.ToString();
                        mLabels[3].text = fcs_info.weight.ToString();
                        break;
                    case SItemData.PART_TYPE.UTIL:
                        GameObject obj2 = Resources.Load("parts/preview/util/" + info.PreviewPrefabName) as GameObject;
                        if (obj2 != null) {
                            Quaternion rotation = Quaternion.Euler(290, 10, 20);
                            GameObject show = Instantiate(obj2, obj2.transform.position, rotation) as GameObject;
                            show.transform.parent = mPreviewRoot.transform;
                            show.transform.localPosition = Vector3.zero;
                            show.AddComponent<RotateModel>();
                            Bounds bb = MwUtil.RecursiveMeshBB(show, false);
                            float max = 0;
                            max = Mathf.Max(bb.size.x, bb.size.y);
                            max = Mathf.Max(max, bb.size.z);
                            mPreviewCamera.transform.localPosition = mPreviewRoot.transform.localPosition + new Vector3(0, 2.5f, 10);
                            mPreviewCamera.transform.rotation = Quaternion.LookRotation((mPreviewRoot.transform.position + new Vector3(0, 0, 0)) - mPreviewCamera.transform.position);

                            show.transform.localScale = Vector3.one * (3.2f / max);
                        }
                        // Util parts fill only the first row with weight.
                        var util_info = info as UtilPartInfo;
                        mHeadLabels[0].text = "WEIGHT";
                        mLabels[0].text = util_info.weight.ToString();
                        break;
                    default:
                        break;
                }
            }
        }

        // A developed item is always CanBuy, whatever its cash cost. An undeveloped item with Cash
        // > 0 needs the store, for example Cash 500. An undeveloped item with Cash of zero or less
        // is BeforeDevelop and costs XP.
        ResearchState state = ResearchState.CanBuy;
        if (!item.IsDeveloped) {
            if (item.Cash > 0) {
                state = ResearchState.NeedDevelopAndBuyAtStore;
            }
            else {
                state = ResearchState.BeforeDevelop;
            }
        }

        RefreshButtonAndCost(state);
    }

    /// <summary>
    /// Builds the caption, handler name, currency text, amount and colours for the state, then
    /// applies them to whichever widgets were found. Amounts use "N0", so 12500 becomes "12,500"
    /// under an en-US culture. Only CanBuy sets the DEVELOPED text; the other states clear it.
    /// </summary>
    void RefreshButtonAndCost(ResearchState state)
    {
        string buttonText = string.Empty;
        string buttonHandler = string.Empty;
        string costText = string.Empty;
        string costValueText = string.Empty;
        string isDevelopText = string.Empty;
        Color costLabelColor = Color.white;
        Color costLabelOuterColor = Color.white;

        switch (state) {
            case ResearchState.BeforeDevelop:
                buttonHandler = "OnClickDevelop";
                buttonText = "DEVELOP";
                costText = "XP";
                costValueText = mPoints.ToString("N0");

                costLabelColor = CommonData.XP_TEXT_COLOR;
                costLabelOuterColor = CommonData.XP_TEXT_OUTER_COLOR;

                break;
            case ResearchState.CanBuy:
                buttonHandler = "OnClickBuy";
                buttonText = "BUY";
                costText = "GOLD";
                isDevelopText = "DEVELOPED";
                costValueText = mGold.ToString("N0");

                costLabelColor = CommonData.GOLD_TEXT_COLOR;
                costLabelOuterColor = CommonData.GOLD_TEXT_OUTER_COLOR;
                break;
            case ResearchState.NeedDevelopAndBuyAtStore:
                buttonHandler = "OnClickDevelopAndBuyAtStore";
                buttonText = "DEVELOP";
                costText = "MC";
                costValueText = mCash.ToString("N0");

                costLabelColor = CommonData.MC_TEXT_COLOR;
                costLabelOuterColor = CommonData.MC_TEXT_OUTER_COLOR;

                break;
        }

        // functionName is the method that UIButtonMessage invokes on researchRoot when clicked.
        // The first UILabel under the button receives the caption.
        if (mBtnMsg != null) {
            mBtnMsg.target = researchRoot;
            mBtnMsg.trigger = UIButtonMessage.Trigger.OnClick;
            mBtnMsg.functionName = buttonHandler;
            UILabel[] labels = mBtnMsg.GetComponentsInChildren<UILabel>(true);
            if (labels.Length > 0 && labels[0] != null) {
                labels[0].text = buttonText;
            }
        }
        if (mCostLabel != null) {
            mCostLabel.text = costText;
            mCostLabel.color = costLabelColor;
            mCostLabel.effectColor = costLabelOuterColor;
        }
        if (mCostValue != null) {
            mCostValue.text = costValueText;
        }
        if (mIsDevelopedLabel != null) {
            mIsDevelopedLabel.text = isDevelopText;
        }


    }
    /// <summary>
    /// Sends the close notice to the scene container, then restriction and deselection messages to
    /// researchRoot. Each target is skipped if it is null.
    /// </summary>
    void OnClickCloseResearchInfoPanel()
    {
        if (sceneScriptContainer != null) {
            sceneScriptContainer.SendMessage("OnCloseResearchInfo");
        }
        if (researchRoot != null) {
            researchRoot.SendMessage("OnRestrictWithinPanel");
            researchRoot.SendMessage("ClearSelectedItem");
        }
    }

    /// <summary>
    /// Destroys every child under the preview root, including the weapon's RotateModelProxy
    /// wrapper.
    /// </summary>
    void OnClearPreviewPart()
    {
        if (mPreviewRoot != null)
            MwUtil.DestroyAllChildren(mPreviewRoot.transform, false);
    }
}
