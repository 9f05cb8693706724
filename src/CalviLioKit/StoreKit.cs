// The maker's kit (CalviLioKit), written for this project from its callers.
using System;

namespace CalviLioKit {

    // Asks the platform store (stubs/AppStore.cs stands in for it here).
    public class StoreKit {

        private AppDefinition appDefinition;

        public event Action onStorePurchaseSuccess;

        public StoreKit(AppDefinition appDefinition) {
            this.appDefinition = appDefinition;
        }

        public void BuyProductID(string productId) {
            if (!AppStore.Purchase(productId)) {
                return;
            }

            appDefinition.isFullVersion = true;

            if (onStorePurchaseSuccess != null) {
                onStorePurchaseSuccess();
            }
        }

        public string GetProductPrice(string productId) {
            return AppStore.GetPrice(productId);
        }

        public void AskToBuy() {
            GameUIManager.instance.ShowBuyScreen();
        }
    }
}
