using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hangar icons of one team, the twin of PlanesPanel.
/// </summary>
public class BuildingsPanel : MonoBehaviour
{
    /// <summary>
    /// Icons from index `number` upward are hidden and the ones below are shown.
    /// </summary>
    public void SetNumberOfHangarsRemaining(byte number)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).transform.GetChild(0).gameObject.GetComponent<Image>().enabled = i < number;
        }
    }
}
