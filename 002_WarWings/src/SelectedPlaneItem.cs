using System;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plane choose panel item. Displayes an planes which are in hangar.
/// </summary>
public class SelectedPlaneItem : MonoBehaviour
{
    private PlayerPlane SelectedPlane;
    private Action<PlayerPlane> Method;

    public void SetPlane(PlayerPlane selectedPlane)
    {
        SelectedPlane = selectedPlane;
    }

    public void SetMethodToInvokeOnClick(Action<PlayerPlane> method)
    {
        Method = method;
    }

    public PlayerPlane GetSelectedPlane()
    {
        return SelectedPlane;
    }
    
    /// <summary>
    /// SetMethodToInvokeOnClick must be called first; with no method set, Invoke throws.
    /// </summary>
    public void OnClick()
    {
        Method.Invoke(SelectedPlane);
    }
}
