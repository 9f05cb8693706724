// The maker's kit (CalviLioKit), written for this project from its callers.
using System;

namespace CalviLioKit {

    [Serializable]
    public class AppDefinition {

        public string inAppId;

        // Turned true only by StoreKit, after the store approved the purchase.
        public bool isFullVersion { get; internal set; }
    }
}
