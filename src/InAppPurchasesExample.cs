using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// In App Purchases example.
/// </summary>
[AddComponentMenu("IXTADOR Scripts/Test/In-App Purchases Example")]
public class InAppPurchasesExample : MonoBehaviour {
    /// <summary>
    /// The products.
    /// </summary>
	private Dictionary<string, MKStoreKit.Product> products = null;


    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start() {
        MKStoreKit.PurchaseEvent += PurchaseComplete;
        MKStoreKit.productInfoEvent += (x) => {
            products = x;
        };
    }


    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update() {
    }


    /// <summary>
    /// Purchase complete.
    /// </summary>
    /// <param name="info">Info.</param>
	void PurchaseComplete(MKStoreKit.Purchase info) {
        string msg = string.Format("ExampleMKStore PurchaseCompleted {0} : {1}", info.productId, info.status);
        Debug.Log(msg);
        UILabel debuglb;
        GameObject gotmp = GameObject.Find("LabelDebug");
        if (gotmp != null) {
            debuglb = gotmp.GetComponent<UILabel>();
            debuglb.text = msg;
        }
        products[info.productId].purchased = info.status;
    }
}
