// A plain stand-in for the game engine's API: events and the pointer event trigger.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private List<UnityAction> _calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { _calls.Add(call); }
        public void RemoveAllListeners() { _calls.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction call in _calls.ToArray()) { call(); }
        }
    }

    public class UnityEvent<T0>
    {
        private List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { _calls.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in _calls.ToArray()) { call(arg0); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public enum EventTriggerType
    {
        PointerEnter,
        PointerExit,
        PointerDown,
        PointerUp
    }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        /// <summary>
        /// Unity's EventTrigger runs matching entries when it receives pointer events; this stub
        /// receives none, so a callback runs only when invoked directly.
        /// </summary>
        public List<Entry> triggers { get; set; } = new List<Entry>();
    }
}

// Imported by the game's scripts; the stand-in has nothing in them.
namespace UnityEngine.SceneManagement
{
    internal static class SceneManager
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    internal static class Social
    {
    }
}
