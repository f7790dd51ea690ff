/*
 * Slot button whose Image takes SelectedColor or NotSelectedColor. Init sets that state plus the
 * id and callback, and each click passes the stored id to the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AvailableSlotScript : MonoBehaviour
{
    public Color NotSelectedColor;
    public Color SelectedColor;

    private Action<int> _onClick;
    private int _id;


    public void OnClick()
    {
        // Before Init, or when Init got no callback, a click does nothing.
        _onClick?.Invoke(_id);
    }

    public void Init(bool selected, int id = 0, Action<int> onClick = null)
    {
        _id = id;
        _onClick = onClick;
        if (selected)
        {
            GetComponent<Image>().color = SelectedColor;
        }
        else
        {
            GetComponent<Image>().color = NotSelectedColor;
        }
    }
}
