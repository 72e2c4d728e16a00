// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems) and TextMeshPro (TMPro): the
// buttons, images, layout groups and texts that the game shows and changes. Nothing is drawn;
// Engine.Click plays a click on a button.
using System;

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            Action listeners;

            public void AddListener(Action call)
            {
                listeners += call;
            }

            public void Invoke()
            {
                listeners?.Invoke();
            }
        }
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class LayoutGroup : Behaviour
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class EventTrigger : Behaviour
    {
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
