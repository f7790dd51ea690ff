/*
 * Draws two rows of TotalItems prefabs spaced WidthBetweenItems apart along x, starting at this
 * object's position. The top row sits at the stalling height and the bottom row at the mediator's
 * BottomTerminator height. Each call first destroys the previous children.
 */
using UnityEngine;

public class StallingBorderController : MonoBehaviour
{
    public int WidthBetweenItems = 7;
    public int TotalItems = 30;
    public GameObject StallingLineItem;
    public GameObject BottomLineItem;

    public void DrawStallingLine(WarWings.Mediators.GamePlayScreenMediator mediator, float stallingHeight)
    {
        // Destroy line
        for (int i = 0; i < transform.childCount; i++)
        {
            // Unity destroys objects at the end of the frame, so the child count and indices stay
            // fixed during this loop.
            Destroy(transform.GetChild(i).gameObject);
        }

        // With the defaults, 30 items spaced 7 apart run from x to x + 203.
        for (int i = 0; i < TotalItems; i++)
        {
            // Top line
            Instantiate(StallingLineItem, new Vector3(transform.position.x + i * WidthBetweenItems,
                stallingHeight, transform.position.z), Quaternion.identity, transform);
        }

        for (int i = 0; i < TotalItems; i++)
        {
            // Bottom line
            Instantiate(BottomLineItem, new Vector3(transform.position.x + i * WidthBetweenItems,
                mediator.BottomTerminator.transform.position.y, transform.position.z), Quaternion.identity, transform);

        }
    }
}
