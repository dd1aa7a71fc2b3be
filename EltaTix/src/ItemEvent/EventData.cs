using System.Collections.Generic;

namespace EltaTix.ItemEvent
{
    // An event set on an item (its extra property "ItemEvent"): the trigger (TriggerEventType) and the
    // parameters of the action, keyed by EventParamKey.
    public class EventData
    {
        public string TriggerType;

        public Dictionary<string, string> Params = new Dictionary<string, string>();

        public string GetParam(string key)
        {
            string value;
            return Params != null && Params.TryGetValue(key, out value) ? value : null;
        }
    }
}
