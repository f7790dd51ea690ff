/*
 * A small UI element for one box item, holding an image, a value text and a set of sprites
 * assigned in the Inspector.
 */
using MS.Data.Entity;
using MS.Data.Entity.Boxes;
using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Controls
{
    public class BoxItemLittleScript: MonoBehaviour
    {
        public Image ItemImage;
        public Text ItemValue;
        public Sprite ScSprite;
        public Sprite HcSprite;
        public Sprite BoostConsSprite;
        public Sprite ShieldConsSprite;
        public Sprite DamageConsSprite;

        public void UpdatePanel(BoxItem item)
        {
        }
    }
}
