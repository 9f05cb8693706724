// The maker's kit (CalviLioKit), written for this project from its callers.
using System.Collections.Generic;

namespace CalviLioKit {

    // Keeps the posted events; there is no analytics server.
    public class AnalyticsKit {

        public List<KeyValuePair<string, Dictionary<string, object>>> postedEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public void Post(string eventName, Dictionary<string, object> parameters) {
            postedEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(eventName, parameters));
        }
    }
}
