/*
 * Extension helpers for GameObject. SetLayer puts an object, and by default all its descendants,
 * on one layer; GetPlaneController fetches a PlaneController the object is required to have.
 */
using UnityEngine;
using WarWings.PlaneControllers;

namespace WarWings.Extensions
{
    public static class GameObjectExtension
    {
        public static void SetLayer(this GameObject parent, int layer, bool includeChildren = true)
        {
            parent.layer = layer;
            if (includeChildren)
            {
                // Passing true includes inactive descendants. The result also contains the
                // parent's own transform, which is harmless because it gets the same layer.
                foreach (Transform child in parent.transform.GetComponentsInChildren<Transform>(true))
                {
                    child.gameObject.layer = layer;
                }
            }
        }
        
        public static PlaneController GetPlaneController(this GameObject go)
        {
            // A null object gives null, but an object without a PlaneController throws. Unity's ==
            // also treats a destroyed object as null here.
            if (go == null)
            {
                return null;
            }

            PlaneController planeController = go.GetComponent<PlaneController>();

            if (planeController == null)
            {
                throw new UnityException("GameObject doesn't contain PlaneController");
            }

            return planeController;
        }
    }
}
