/*
 * Relays pointer input on a UI element as two events: a press invokes ButtonPressed and a release
 * invokes ButtonUnpressed. Init has to run before any pointer input, because it is what creates
 * both events.
 */
using UnityEngine.EventSystems;

using MS.Data;

namespace WarWings.Controls
{
    public class AbilityButton : UnityEngine.MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public void Init()
        {
            ButtonPressed = new GameEvent();
            ButtonUnpressed = new GameEvent();
        }

        public GameEvent ButtonPressed
        {
            get;
            private set;
        }

        public GameEvent ButtonUnpressed
        {
            get;
            private set;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            ButtonPressed.Invoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            ButtonUnpressed.Invoke();
        }
    }
}
