// Stand-in for the Unibill billing plug-in. No store is reached: it reports itself ready,
// knows an item for each id that the game asks about (with no store price), and every purchase fails.
// Only a test's own call (CompletePurchaseForTest) makes a purchase complete.
using System;
using System.Collections.Generic;

public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

public enum UnibillError { }

public class PurchasableItem
{
    public string Id { get; private set; }
    public string localizedPriceString { get; private set; }
    internal PurchasableItem(string id) { Id = id; }
}

public static class Unibiller
{
    static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();

    public static event Action<UnibillState> onBillerReady;
    public static event Action<PurchasableItem> onPurchaseComplete;
    public static event Action<PurchasableItem> onPurchaseCancelled;
    public static event Action<PurchasableItem> onPurchaseFailed;

    public static UnibillError[] Errors { get { return new UnibillError[0]; } }

    public static void Initialise()
    {
        if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
    }

    public static PurchasableItem GetPurchasableItemById(string id)
    {
        if (string.IsNullOrEmpty(id)) return null;
        PurchasableItem item;
        if (!items.TryGetValue(id, out item)) items[id] = item = new PurchasableItem(id);
        return item;
    }

    public static void initiatePurchase(string id)
    {
        if (onPurchaseFailed != null) onPurchaseFailed(GetPurchasableItemById(id));
    }

    /// <summary>Not Unibill's: a test's own call that makes the store answer that the item was bought.</summary>
    public static void CompletePurchaseForTest(string id)
    {
        if (onPurchaseComplete != null) onPurchaseComplete(GetPurchasableItemById(id));
    }
}
