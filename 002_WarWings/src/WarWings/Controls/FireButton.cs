/*
 * Turns pointer down and pointer up on this UI element into the ButtonPressed and ButtonUnpressed
 * events. Init must run before any pointer event, because the events are only created there and
 * both handlers invoke them directly.
 */
using MS.Data;
using UnityEngine;
using UnityEngine.EventSystems;

namespace WarWings.Controls
{
    public class FireButton : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
    {
        public GameEvent ButtonPressed { get; private set; }
        public GameEvent ButtonUnpressed { get; private set; }

        private void Awake()
        {

        }

        /// <summary>
        /// Calling Init again replaces both events, so listeners on the earlier instances no longer
        /// receive presses.
        /// </summary>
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
