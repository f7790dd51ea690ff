// Stand-in for Unity's GridLayoutGroup: keeps its cell size, lays nothing out.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
    }
}
