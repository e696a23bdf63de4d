// Stand-in for the MKStoreKit wrapper of Apple's StoreKit: gives a product's consumable name from the
// game's Resources/unibillInventory.json; no store is reached, so its events never fire; written for
// this project's build.
using System;
using System.Collections.Generic;

public static class MKStoreKit
{
	public class Purchase
	{
		internal Purchase() { }

		public string productId;
		public bool status;
	}

	public class Product
	{
		internal Product() { }

		public bool purchased;
	}

#pragma warning disable CS0067 // never raised: no store is reached
	public static event Action<Purchase> PurchaseEvent;
	public static event Action<Dictionary<string, Product>> productInfoEvent;
#pragma warning restore CS0067

	// The "consumable" name the inventory gives the product, or null for an unknown product.
	public static string ConsumableName(string productId)
	{
		List<PurchasableItem> items = StoreInventory.Read();
		PurchasableItem item = items?.Find(i => i.Id == productId);
		return item?.consumableName;
	}
}
