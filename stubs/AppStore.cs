// Stands in for the platform app store (App Store / Google Play), which can't be had here.
// It answers as an unpaid store: every purchase fails unless a test's own call has set it to approve
// (AppStore.ApprovePurchases()), and a price lookup answers the placeholder "—" unless a test has set a price (AppStore.SetPrice).
using System.Collections.Generic;

public static class AppStore {

    public const string placeholderPrice = "—";

    private static bool approvesPurchases;
    private static readonly Dictionary<string, string> prices = new Dictionary<string, string>();

    // Every product id the game asked to buy, approved or not.
    public static readonly List<string> purchaseRequests = new List<string>();

    // --- A test's calls

    public static void ApprovePurchases(bool approve = true) {
        approvesPurchases = approve;
    }

    public static void SetPrice(string productId, string price) {
        prices[productId] = price;
    }

    // Back to the unpaid store with no prices and no requests.
    public static void Reset() {
        approvesPurchases = false;
        prices.Clear();
        purchaseRequests.Clear();
    }

    // --- The game's calls (through its store kit)

    // True when the store approved the purchase.
    public static bool Purchase(string productId) {
        purchaseRequests.Add(productId);
        return approvesPurchases;
    }

    public static string GetPrice(string productId) {
        string price;
        return productId != null && prices.TryGetValue(productId, out price) ? price : placeholderPrice;
    }
}
