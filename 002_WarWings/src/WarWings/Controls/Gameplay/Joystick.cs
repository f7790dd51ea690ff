/*
 * Turns pointer drags on a UI joystick into a direction and strength, published through
 * JoystickMovementEvent. Awake builds the event and records the knob's starting local position.
 * OnDrag moves the knob inside a circle whose radius is half of JoystickOut's width, then raises
 * the event with a unit direction and a power between 0 and 1. OnPointerUp puts the knob back and
 * raises the event once more with power 0.
 */
using MS.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WarWings.Controls.Gameplay
{
    public class Joystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public Image JoystickOut;
        public GameEvent<Vector3, float> JoystickMovementEvent { get; private set; }

        private Vector3 startPosition;

        private void Awake()
        {
            InitJoystick();
        }

        /// <summary>
        /// A new event is created each time this runs, so listeners must subscribe after the last
        /// call. startPosition is read before the knob is centred, so releasing returns the knob to
        /// its original editor position, not necessarily to zero.
        /// </summary>
        public void InitJoystick()
        {
            JoystickMovementEvent = new GameEvent<Vector3, float>();
            startPosition = transform.localPosition;
            ResetJoystickToCenter();
        }

        public void ResetJoystickToCenter()
        {
            transform.localPosition = new Vector3(0, 0, 0);
        }

        void UpdateVirtualAxes(Vector3 value, float power)
        {
            JoystickMovementEvent.Invoke(value, power);
        }

        public void OnDrag(PointerEventData data)
        {
            var canvasPos = Vector2.zero;

            // The screen point is converted into JoystickOut's local rect space, and that point is
            // written straight to the knob's localPosition.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                JoystickOut.rectTransform,
                data.position,
                data.pressEventCamera,
                out canvasPos);

            // Example: a width of 200 gives a radius of 100. A point at (120,160) has magnitude
            // 200 and is clamped to (60,80), which gives power 1. A point at (30,40) gives power
            // 0.5 and direction (0.6,0.8).
            transform.localPosition = Vector3.ClampMagnitude(new Vector3(canvasPos.x, canvasPos.y, 0f), JoystickOut.rectTransform.sizeDelta.x / 2);

            float power = transform.localPosition.magnitude / (JoystickOut.rectTransform.sizeDelta.x / 2);

            UpdateVirtualAxes(transform.localPosition.normalized, power);
        }

        public void OnPointerUp(PointerEventData data)
        {
            transform.localPosition = startPosition;
            UpdateVirtualAxes(startPosition, 0);
        }

        public void OnPointerDown(PointerEventData data) 
        { 
        }
    }
}
