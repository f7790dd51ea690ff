/*
 * Turns pointer down and pointer up on this UI element into the ButtonPressed and ButtonUnpressed
 * events. Init creates both events and must run before any pointer event reaches the handlers,
 * which invoke them without a null check.
 */
using MS.Data;
using UnityEngine;
using UnityEngine.EventSystems;

namespace WarWings.Controls
{
    public class StallingButton : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
    {
        public GameEvent ButtonPressed { get; private set; }
        public GameEvent ButtonUnpressed { get; private set; }

        public void Init()
        {
            ButtonPressed = new GameEvent();
            ButtonUnpressed = new GameEvent();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            ButtonUnpressed.Invoke();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            ButtonPressed.Invoke();
        }
    }
}
