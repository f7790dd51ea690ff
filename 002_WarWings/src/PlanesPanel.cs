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
        // Icons are only hidden from index `number` upward. Nothing here turns an icon back on.
        for (int i = number; i < transform.childCount; i++)
        {
            transform.GetChild(i).transform.GetChild(0).gameObject.GetComponent<Image>().enabled = false;
        }
    }

    public void DecreaseNumber(byte delta)
    {
        // Byte subtraction wraps instead of stopping at zero: 1 - 2 gives 255, which hides no
        // icons.
        SetNumberOfRemainingPlanes((byte)(numberOfRemainingPlanes - delta));
    }
}
