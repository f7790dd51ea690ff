/*
 * A per-collider direction tag, Up or Down; Top is an alias of Up.
 */
using UnityEngine;

namespace WarWings.BuildingsControllers
{
    public class ColliderObjectController : MonoBehaviour
    {
        public enum Direction
        { Up, Down, Top = Up }

        public Direction _Direction;
    }
}
