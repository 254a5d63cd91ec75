// Stand-in for the Unity engine's UI: UnityEngine.Events, UnityEngine.UI, TextMesh Pro's
// TextMeshProUGUI, and the namespaces src/ only names. Nothing is drawn: they keep their state.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable { get; set; } = true;

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class InputField : Behaviour
    {
        public string text { get; set; } = string.Empty;
    }

    public class Text : Behaviour
    {
        public string text { get; set; } = string.Empty;
        public Color color { get; set; } = Color.white;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text { get; set; } = string.Empty;
        public UnityEngine.Color color { get; set; } = UnityEngine.Color.white;
    }
}

// src/ only has using directives for these; a namespace reaches another assembly only through a
// type in it.
namespace UnityEngine.EventSystems
{
    internal static class Namespace
    {
    }
}

namespace DG.Tweening
{
    internal static class Namespace
    {
    }
}
