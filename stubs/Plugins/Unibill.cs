// Stand-in for the Unibill in-app purchase plug-in: reads the product list from the game's
// Resources/unibillInventory.json, reports ready, and answers every purchase as failed (nothing is
// ever paid for); written for this project's build.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public enum PurchaseType
{
	Consumable,
	NonConsumable
}

public enum UnibillState
{
	/// <summary>
	/// Only the success state is declared here; Unibill's enum also has error states.
	/// </summary>
	SUCCESS
}

public class PurchasableItem
{
	internal PurchasableItem(string id, string name, string price, PurchaseType type, string consumableName)
	{
		Id = id;
		this.name = name;
		localizedPriceString = price;
		PurchaseType = type;
		this.consumableName = consumableName;
	}

	internal readonly string consumableName;

	public string Id { get; }
	public string name { get; }
	/// <summary>
	/// Comes from the inventory's "price" text in this stub, whereas Unibill fills it from the
	/// store's own product data.
	/// </summary>
	public string localizedPriceString { get; }
	public PurchaseType PurchaseType { get; }
}

namespace Unibill
{
	public class PurchaseFailedEvent
	{
		internal readonly PurchasableItem item;
		internal readonly string reason;

		internal PurchaseFailedEvent(PurchasableItem item, string reason)
		{
			this.item = item;
			this.reason = reason;
		}
	}
}

public static class Unibiller
{
	static List<PurchasableItem> sItems;

#pragma warning disable CS0067 // never raised: nothing is bought, refunded or restored
	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseComplete;
	public static event Action<Unibill.PurchaseFailedEvent> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseRefunded;
	public static event Action<bool> onTransactionsRestored;
#pragma warning restore CS0067

	public static bool Initialised { get; private set; }

	/// <summary>
	/// An inventory that cannot be read leaves Initialise silent here, raising no event; Unibill
	/// instead reports that failure through onBillerReady with an error state.
	/// </summary>
	public static void Initialise()
	{
		List<PurchasableItem> items = StoreInventory.Read();
		if (items == null) return;
		sItems = items;
		Initialised = true;
		onBillerReady?.Invoke(UnibillState.SUCCESS);
	}

	public static PurchasableItem[] AllConsumablePurchasableItems { get { return Items(PurchaseType.Consumable); } }
	public static PurchasableItem[] AllNonConsumablePurchasableItems { get { return Items(PurchaseType.NonConsumable); } }

	static PurchasableItem[] Items(PurchaseType type)
	{
		if (sItems == null) sItems = StoreInventory.Read() ?? new List<PurchasableItem>();
		return sItems.FindAll(i => i.PurchaseType == type).ToArray();
	}

	// No store is reachable: the purchase fails on the next frame, unpaid.
	public static void initiatePurchase(string productId, string developerPayload)
	{
		if (sItems == null) sItems = StoreInventory.Read() ?? new List<PurchasableItem>();
		PurchasableItem item = sItems.Find(i => i.Id == productId);
		string reason = item == null ? "Unknown product '" + productId + "'." : "The store is not available; nothing was paid.";
		Debug.Log("Unibiller: purchase of " + productId + " failed: " + reason);
		var failed = new Unibill.PurchaseFailedEvent(item, reason);
		StoreCallbacks.Later(() => onPurchaseFailed?.Invoke(failed));
	}
}

// The product list shared by Unibiller and MKStoreKit: {"products": [{"id", "name", "type", "price", "consumable"}]}.
internal static class StoreInventory
{
	internal const string File = "unibillInventory.json";

	internal static List<PurchasableItem> Read()
	{
		var asset = Resources.Load(File) as TextAsset;
		if (asset == null)
		{
			Debug.LogError("Unibiller: the inventory " + File + " is missing from the Resources folder.");
			return null;
		}
		var items = new List<PurchasableItem>();
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(asset.text, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
			{
				if (!doc.RootElement.TryGetProperty("products", out JsonElement products) || products.ValueKind != JsonValueKind.Array)
				{
					Debug.LogError("Unibiller: the inventory has no \"products\" list.");
					return null;
				}
				foreach (JsonElement p in products.EnumerateArray())
				{
					string id = Text(p, "id");
					if (string.IsNullOrEmpty(id)) continue;
					PurchaseType type = Enum.TryParse(Text(p, "type") ?? "Consumable", true, out PurchaseType t) ? t : PurchaseType.Consumable;
					items.Add(new PurchasableItem(id, Text(p, "name") ?? id, Text(p, "price") ?? "", type, Text(p, "consumable")));
				}
			}
		}
		catch (JsonException e)
		{
			Debug.LogError("Unibiller: the inventory is not valid JSON: " + e.Message);
			return null;
		}
		return items;
	}

	static string Text(JsonElement e, string key)
	{
		return e.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
	}
}

// Delivers store answers on a later frame, as a real store does.
internal sealed class StoreCallbacks : MonoBehaviour
{
	static readonly Queue<Action> sPending = new Queue<Action>();
	static StoreCallbacks sHost;

	internal StoreCallbacks() { }

	internal static void Later(Action action)
	{
		if (sHost == null) sPending.Clear();
		sPending.Enqueue(action);
		if (sHost != null) return;
		var go = new GameObject("StoreCallbacks");
		go.hideFlags = HideFlags.HideAndDontSave;
		DontDestroyOnLoad(go);
		sHost = go.AddComponent<StoreCallbacks>();
	}

	void Update()
	{
		int n = sPending.Count;
		for (int i = 0; i < n && sPending.Count > 0; i++) sPending.Dequeue()();
	}
}
