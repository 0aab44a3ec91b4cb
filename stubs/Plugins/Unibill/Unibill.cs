// Stands in for the Unibill billing plug-in: no store is reachable, so every purchase fails and every item stays unpaid.
using System;
using System.Collections.Generic;
using System.Linq;

public enum PurchaseType { Consumable, NonConsumable }

public enum UnibillState { SUCCESS, CRITICAL_ERROR }

public class PurchasableItem
{
	public string Id { get; private set; }
	// No store catalogue exists here: every item is non-consumable.
	public PurchaseType PurchaseType { get; } = PurchaseType.NonConsumable;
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

	// The store's record: empty, so every item is unpaid, unless a test's own call sets a count.
	static readonly Dictionary<string, int> counts = new Dictionary<string, int>();
	public static int GetPurchaseCount(string id) => counts.TryGetValue(id, out int n) ? n : 0;

	// For tests only: the store holds n purchases of the item, which joins the catalogue.
	public static void SetPurchaseCount(string id, int n) { GetPurchasableItemById(id); counts[id] = n; }

	// No store: a purchase never completes.
	public static void initiatePurchase(string id) => onPurchaseFailed?.Invoke(GetPurchasableItemById(id));

	public static void restoreTransactions() => onTransactionsRestored?.Invoke(true);

	// The stand-in keeps no local history beyond the store's record, so there is nothing to clear.
	public static void clearTransactions() { }
}
