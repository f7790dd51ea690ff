// Stand-in for Unity's UI controls: Selectable, ColorBlock, Button, Toggle, ToggleGroup, InputField.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color disabledColor { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        public ColorBlock colors { get; set; }
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class Toggle : Selectable
    {
        bool isOnValue = true;

        public ToggleGroup group { get; set; }

        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        /// <summary>
        /// A change calls the onValueChanged listeners.
        /// </summary>
        public bool isOn
        {
            get { return isOnValue; }
            // Unlike Unity's Toggle, this setter never consults group, so turning one toggle on
            // leaves the others in its ToggleGroup as they were.
            set
            {
                if (isOnValue == value)
                    return;
                isOnValue = value;
                onValueChanged.Invoke(value);
            }
        }

        public class ToggleEvent : UnityEvent<bool>
        {
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";

        public int characterLimit { get; set; }
    }
}
