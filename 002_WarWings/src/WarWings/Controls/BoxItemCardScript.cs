/*
 * A card view for one box item, holding image, text and sprite references that are assigned in the
 * Inspector. Disable switches the card to a placeholder state that shows only the disabled
 * background and the no-cards message.
 */
using MS.Data.Entity;
using MS.Data.Entity.Boxes;
using WarWings.Mediators;
using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Controls
{
    public class BoxItemCardScript: MonoBehaviour
    {
        public ShopItemType CardType;
        public Image CardBackground;
        public Image CardImage;
        public Text Name;
        public Text AdditionalInfo;
        public Image CardStrip;
        public Text CardValue;
        public Text NoCardsText;
        public Sprite DisabledSprite;

        public Sprite BoostConsSprite;
        public Sprite ShieldConsSprite;
        public Sprite DamageConsSprite;
        public string BoostConsName;
        public string BoostConsInfo;
        public string ShieldConsName;
        public string ShieldConsInfo;
        public string DamageConsName;
        public string DamageConsInfo;

        public void UpdatePanel(MainMenuMediator mediator, BoxItem item)
        {
        }

        /// <summary>
        /// Hides every detail element of the card and shows the no-cards text in their place.
        /// CardImage is the only reference checked for null, so it alone may be left unassigned.
        /// Every other field used here must be set, or the call throws.
        /// </summary>
        public void Disable()
        {
            CardBackground.sprite = DisabledSprite;
            if (CardImage != null)
            {
                CardImage.enabled = false;
            }
            Name.enabled = false;
            AdditionalInfo.enabled = false;
            CardStrip.enabled = false;
            CardValue.enabled = false;
            NoCardsText.enabled = true;
        }
    }
}
