/*
 * Keeps named global events. Listeners are added under a name, and triggering a name runs all of
 * its listeners in the order they were added. A name with no listeners does nothing when
 * triggered.
 */
using System.Collections.Generic;
using UnityEngine.Events;

public static class EventManager
{
    static Dictionary<string, UnityEvent> events = new Dictionary<string, UnityEvent>();

    public static void StartListening(string name, UnityAction listener)
    {
        // The first listener for a name creates that name's event.
        if (!events.ContainsKey(name))
        {
            events[name] = new UnityEvent();
        }
        events[name].AddListener(listener);
    }

    public static void TriggerEvent(string name)
    {
        UnityEvent e;
        if (events.TryGetValue(name, out e))
        {
            e.Invoke();
        }
    }
}
