/*
 * Handles in-app purchases through the Unibill library behind a lazily created singleton. On
 * construction it checks for the inventory resource, subscribes to the Unibiller events and starts
 * initialisation. A completed purchase whose consumable name is "cash" adds the number found in
 * its product ID to the saved cash.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;

public class StoreManager
{
    private string m_Log;

    private StoreManager()
    {
        Init();
    }

    private void Init()
    {
        // Without this resource the method returns before subscribing or initialising, so no
        // purchase event will ever reach this object.
        if (Resources.Load("unibillInventory.json") == null)
        {
            Debug.LogError("You must define your purchasable inventory within the inventory editor!");
            return;
        }

        Unibiller.onBillerReady        += onBillerReady;
        Unibiller.onTransactionsRestored += onTransactionsRestored;
        Unibiller.onPurchaseFailed		+= onFailed;
        Unibiller.onPurchaseComplete	+= onPurchased;
        Unibiller.onPurchaseRefunded    += onRefunded;

        Unibiller.Initialise();
    }

    public bool Initialized
    {
        get
        {
			return Unibiller.Initialised;
        }
    }

    private void onBillerReady(UnibillState state)
    {
    }

    private void onTransactionsRestored(bool success)
    {
    }

    private void onPurchased(PurchasableItem item)
    {
    	// The quantity comes from the first run of digits after the last '.' in the item ID. For
    	// example, "pack.cash500" gives "cash500", then 500, which is added to SaveData cash and
    	// saved. An ID with no '.' is scanned whole, because LastIndexOf returns -1. If there are
    	// no digits, or the digits overflow int, nothing is added.
    	string consumableName = MKStoreKit.ConsumableName(item.Id);
        if (consumableName == "cash")
        {
            var str = item.Id.Substring(item.Id.LastIndexOf('.') + 1);
            var matcher = Regex.Match(str, @"[0-9]+");
            int quantity;

            if (matcher.Success && int.TryParse(matcher.Value, out quantity))
            {
                SaveData.Instance.Cash += quantity;
                SaveData.Instance.Save();
            }
        }
    }

    private void onRefunded(PurchasableItem item)
    {
    }

    private void onFailed(Unibill.PurchaseFailedEvent e)
	{
    }


	void purchasedItemSuccessEvent (string ProductID)
	{
	      	
	}
	
	void purchasedItemFailureEvent (string Error)
	{
	}
	
    //
    // consumables
    //
    public bool CanConsumeProduct(string productId, int quantity)
    {
        return false;
    }

    public bool ConsumeProduct(string productId, int quantity)
    {
        return false;
    }

    public int GetProductQuantity(string productId)
    {
        return 0;
    }

    private void PurchaseComplete(MKStoreKit.Purchase info)
    {
    }

    /// <summary>
    /// Hands the product ID to Unibiller with an empty string as the second argument; the result
    /// arrives through the purchase events.
    /// </summary>
    public void BeginPurchase(string productId)
    {
        Unibiller.initiatePurchase(productId, string.Empty);
    }

    #region CLASS Singleton
    /// <summary>
    /// The nested class's static initializer creates the single StoreManager the first time
    /// Instance is read, with thread-safe type initialization.
    /// </summary>
    private class Nested { static Nested() { } internal static readonly StoreManager instance = new StoreManager(); }
    public static StoreManager Instance { get { return Nested.instance; } }
    #endregion
}
