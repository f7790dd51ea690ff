/*
 * Ties one carousel toggle to a plane. Init caches the Toggle and subscribes OnToggleValueChanged,
 * so Init must run first. On every change the disabled tint becomes opaque when the toggle is on
 * and quarter-transparent when it is off.
 */
using System;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;

public class CarouselItem : MonoBehaviour
{
    Toggle toggle;

    public int index { get; set; }

    public PlayerPlane plane { get; set; }

    public Action<PlayerPlane> onSelect { get; set; }

    public void Init()
    {
        toggle = GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(OnToggleValueChanged);

    }

    public void OnToggleValueChanged(bool isOn)
    {
        var colors = toggle.colors;
        if (isOn)
        {
            colors.disabledColor = new Color(1, 1, 1, 1);
        }
        else
        {
            colors.disabledColor = new Color(1, 1, 1, 0.25f);
        }
        toggle.colors = colors;
        // Fires for both on and off changes, so onSelect must be set before the toggle changes.
        onSelect(this.plane);
    }
}
