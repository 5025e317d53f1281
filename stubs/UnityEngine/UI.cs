// Stand-in for UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems: the widgets keep their
// values, a Button's onClick runs its listeners, EventTrigger's handlers are called by the host's click.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() => new List<UnityAction>(listeners).ForEach(l => l());
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    /// <summary>
    /// The pointer handlers have empty bodies here, while Unity's EventTrigger runs the entries
    /// registered for each event type; this stub keeps no such entries.
    /// </summary>
    public class EventTrigger : MonoBehaviour
    {
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnPointerClick(PointerEventData eventData) { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
        public Material material { get; } = new Material();
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public bool interactable = true;
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class HorizontalLayoutGroup : Behaviour { }
}
