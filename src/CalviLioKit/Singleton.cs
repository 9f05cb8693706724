// The maker's kit (CalviLioKit), written for this project from its callers.
using UnityEngine;

namespace CalviLioKit {

    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

        private static T cachedInstance;

        // The scene's instance, found again once the cached one was destroyed.
        public static T instance {
            get {
                if (cachedInstance == null) {
                    cachedInstance = FindObjectOfType<T>();
                }
                return cachedInstance;
            }
        }
    }
}
