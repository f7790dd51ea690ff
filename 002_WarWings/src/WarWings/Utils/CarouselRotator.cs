using UnityEngine;

namespace WarWings.Utils
{
    /// <summary>
    /// Scrolls a row of equally spaced items so that the chosen one sits where item 0 started.
    /// </summary>
    public class CarouselRotator : MonoBehaviour
    {
        public RectTransform Content;
        public float ItemWidth;

        /// <summary>
        /// The move is immediate: index 2 with ItemWidth 250 puts the content at x = -500.
        /// </summary>
        public void MoveToIndex(int index)
        {
            Content.anchoredPosition = new Vector2(-index * ItemWidth, Content.anchoredPosition.y);
        }
    }
}
