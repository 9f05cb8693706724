// The maker's kit (PlayToddlersKit), written for this project from its callers.
using UnityEngine;

namespace PlayToddlersKit {

    // Same instance as CalviLioKit.Singleton<T>: the static instance is inherited.
    public class Singleton<T> : CalviLioKit.Singleton<T> where T : MonoBehaviour {
    }
}
