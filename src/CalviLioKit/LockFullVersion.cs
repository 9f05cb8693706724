// The maker's kit (CalviLioKit), written for this project from its callers.
using UnityEngine;

namespace CalviLioKit {

    // The lock shown over what the free version keeps closed; lockTransform and circleTransform are its children.
    public class LockFullVersion : MonoBehaviour {

        public Transform lockTransform;
        public Transform circleTransform;

        public void HideLockFullVersion() {
            gameObject.SetActive(false);
        }
    }
}
