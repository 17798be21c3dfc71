// Stand-in for Unity's UI: the state that the scripts set and read, and buttons that call their listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text;
        public Font font;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public void SetNativeSize() { }
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public Image image => GetComponent<Image>();

        [Serializable]
        public class ButtonClickedEvent
        {
            // Listeners set in the scene, as the inspector does: copied with the button, pointed at the copy's components.
            public List<PersistentCall> calls = new List<PersistentCall>();
            [NonSerialized] private List<Action> listeners = new List<Action>();

            public void AddListener(Action call) => listeners.Add(call);
            public void RemoveAllListeners() => listeners.Clear();
            public void AddPersistentListener(Object target, string method, object argument = null) =>
                calls.Add(new PersistentCall { target = target, method = method, argument = argument });

            public void Invoke()
            {
                foreach (PersistentCall call in calls) Engine.Send(call.target, call.method, call.argument);
                foreach (Action listener in listeners.ToArray()) listener();
            }
        }

        [Serializable]
        public class PersistentCall
        {
            public Object target;
            public string method;
            public object argument;
        }
    }
}
