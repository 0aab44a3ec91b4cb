// Stands in for the Unibill billing plug-in: no store is reachable, so every purchase fails and every item stays unpaid.
using System;
using System.Collections.Generic;
using System.Linq;

public enum PurchaseType { Consumable, NonConsumable }

public enum UnibillState { SUCCESS, CRITICAL_ERROR }

public class PurchasableItem
{
	public string Id { get; private set; }
	// No store catalogue exists here; tests may change the type of an item they use.
	public PurchaseType PurchaseType { get; set; } = PurchaseType.NonConsumable;
	public string localizedTitle { get; private set; }
	public string localizedDescription { get; private set; } = "";
	public string localizedPriceString { get; private set; }
	internal PurchasableItem(string id) { Id = id; localizedTitle = id; }
}

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem { get; private set; }
	internal PurchaseEvent(PurchasableItem item) { PurchasedItem = item; }
}

public static class Unibiller
{
	static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();
	static readonly Dictionary<string, int> counts = new Dictionary<string, int>();

	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<bool> onTransactionsRestored;

	public static bool Initialised { get; private set; }

	public static void Initialise()
	{
		Initialised = true;
		onBillerReady?.Invoke(UnibillState.SUCCESS);
	}

	// The catalogue is built on demand: any id asked for gets one cached item.
	public static PurchasableItem GetPurchasableItemById(string id)
	{
		if (id == null) return null;
		if (!items.TryGetValue(id, out PurchasableItem item)) items[id] = item = new PurchasableItem(id);
		return item;
	}

	public static PurchasableItem[] AllNonConsumablePurchasableItems =>
		items.Values.Where(i => i.PurchaseType == PurchaseType.NonConsumable).ToArray();

	public static int GetPurchaseCount(string id) => id != null && counts.TryGetValue(id, out int n) ? n : 0;

	// Only tests call this: it stands for the store's record of past purchases.
	public static void SetPurchaseCountForTest(string id, int count)
	{
		GetPurchasableItemById(id);
		if (count > 0) counts[id] = count; else counts.Remove(id);
	}

	// Only tests call this: forgets items, counts, handlers and the initialised flag (static state shared by tests).
	public static void ResetForTest()
	{
		items.Clear(); counts.Clear(); Initialised = false;
		onBillerReady = null; onPurchaseCompleteEvent = null; onPurchaseFailed = null; onPurchaseCancelled = null; onTransactionsRestored = null;
	}

	// No store: a purchase never completes.
	public static void initiatePurchase(string id) => onPurchaseFailed?.Invoke(GetPurchasableItemById(id));

	public static void restoreTransactions() => onTransactionsRestored?.Invoke(true);

	// The stand-in keeps no local history beyond the store's record, so there is nothing to clear.
	public static void clearTransactions() { }
}
