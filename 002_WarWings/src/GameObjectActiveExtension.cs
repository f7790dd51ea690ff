using UnityEngine;

public static class GameObjectActiveExtension
{
    /// <summary>
    /// The object's own active flag, as SetActive last set it; the parents are not looked at.
    /// </summary>
    public static bool GetActive(this GameObject go)
    {
        return go.activeSelf;
    }
}
