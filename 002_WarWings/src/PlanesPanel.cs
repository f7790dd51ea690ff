/*
 * Shows remaining lives as child icons, disabling the image under each child whose index is at or
 * past the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlanesPanel : MonoBehaviour
{
    private byte numberOfRemainingPlanes;

    public void Initialize(byte startNumberOfPlanes)
    {
        SetNumberOfRemainingPlanes(startNumberOfPlanes);
    }

    public void SetNumberOfRemainingPlanes(byte number)
    {
        numberOfRemainingPlanes = number;
        // Icons are only switched off here, never back on. For example, a count of 3 with five
        // children hides children 3 and 4.
        for (int i = number; i < transform.childCount; i++)
        {
            transform.GetChild(i).transform.GetChild(0).gameObject.GetComponent<Image>().enabled = false;
        }
    }

    public void DecreaseNumber(byte delta)
    {
        // Stops at zero: 1 - 2 gives 0, which hides every icon.
        SetNumberOfRemainingPlanes((byte)(numberOfRemainingPlanes > delta ? numberOfRemainingPlanes - delta : 0));
    }
}
