// Stand-in for Unity: Event, the key and mouse-button presses that OnGUI sees.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Event
    {
        static List<Event> queue = new List<Event>();

        public static Event current { get; internal set; }

        public bool isKey { get; internal set; }
        public bool isMouse { get; internal set; }
        public KeyCode keyCode { get; internal set; }
        public int button { get; internal set; }

        internal Event() { }

        internal static Event Key(KeyCode key) { return new Event { isKey = true, keyCode = key }; }

        internal static Event Mouse(int button) { return new Event { isMouse = true, button = button }; }

        internal static void Enqueue(Event e) { queue.Add(e); }

        // The events since the last call, oldest first; the queue starts empty again.
        internal static List<Event> Drain()
        {
            List<Event> events = queue;
            queue = new List<Event>();
            return events;
        }
    }
}
