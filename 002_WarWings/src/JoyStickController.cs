/*
 * Turns pointer drags on a UI joystick into a direction and a 0 to 1 power sent through
 * JoystickMovementEvent. A press moves the joystick to the touch, and drags move the knob within
 * the outer ring. Release recenters the knob and sends zero power.
 */
using MS.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Input = UnityEngine.Input;
using KeyCode = UnityEngine.KeyCode;

public class JoyStickController : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
	public GameObject JoystickGameObject;
	public Image JoystickOut;
	public Image JoystickIn;

	Vector3 startPosition;
    bool _blockBackwards;

    public GameEvent<Vector3, float> JoystickMovementEvent { get; private set; }

    void Awake()
	{
	}

	/// <summary>
	/// Must run before any drag or release, because the event is created here.
	/// </summary>
	public void InitJoystick(bool blockBackWards = false)
	{
	    JoystickMovementEvent = new GameEvent<Vector3, float>();
        // Centering first makes the stored rest position zero.
        ResetJoystickToCenter();
		startPosition = JoystickIn.gameObject.transform.localPosition;
	    _blockBackwards = blockBackWards;
	}

    public void ResetJoystickToCenter()
    {
	    JoystickIn.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
    }

	void UpdateVirtualAxes(Vector3 value, float power)
	{
        JoystickMovementEvent.Invoke(value, power);
	}

    public void OnDrag(PointerEventData data)
	{
        Vector2 position = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(JoystickOut.rectTransform, data.position, data.pressEventCamera, out position);
        
	    // With backwards blocked, drags left of center are ignored and the knob keeps its last
	    // spot.
	    if (position.x < 0f && _blockBackwards) return;

        JoystickIn.gameObject.transform.localPosition = Vector3.ClampMagnitude(new Vector3(position.x, position.y, 0.0f), JoystickOut.rectTransform.sizeDelta.x / 2);

        var localPos = JoystickIn.gameObject.transform.localPosition;
        // Power is knob distance over the ring radius, which is half its width. With width 200, a
        // drag to (150, 0) clamps to (100, 0) and gives power 1.
        var power = (localPos).magnitude / (JoystickOut.rectTransform.sizeDelta.x / 2);
        UpdateVirtualAxes(JoystickIn.gameObject.transform.localPosition.normalized, power);
    }

    public void OnPointerUp(PointerEventData data)
	{
		JoystickIn.gameObject.transform.localPosition = startPosition;
		UpdateVirtualAxes(startPosition, 0.0f);
	}

    public void OnPointerDown(PointerEventData data)
	{
		JoystickGameObject.transform.position = data.position;
	}
}
