/*
 * Shows one chosen plane's sprite on an image object and stores the plane and its click callback
 * on that object's SelectedPlaneItem, which GetSelectedPlane reads back from.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using MS.Data.Entity;
public class SelectedPlanes : MonoBehaviour {

	public GameObject PlaneImageObject;

	public void ShowSelectedPlane(Sprite planeImage,string planeName, PlayerPlane plane, Action<PlayerPlane> method)
	{
		PlaneImageObject.GetComponent<Image> ().sprite = planeImage;
		PlaneImageObject.GetComponent<SelectedPlaneItem> ().SetPlane(plane);
		PlaneImageObject.GetComponent<SelectedPlaneItem> ().SetMethodToInvokeOnClick(method);	
	}

	public PlayerPlane GetSelectedPlane()
	{
		return PlaneImageObject.GetComponent<SelectedPlaneItem> ().GetSelectedPlane ();
	}
}
