/*
 * A boost tile that can be toggled. OnBoostItemClick flips between CheckBoost and UncheckBoost,
 * which set the tile color and the check mark. Disable and Enable show or hide the lock and set
 * the disabled or unchecked color.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Controls
{
    public class SpawnBoostItem : MonoBehaviour
    {
        private bool IsChecked = false;
        private bool isDisabled = false;

        public Image BoostImage;
        public GameObject CheckImage;
        public GameObject LockImage;
        public Color CheckedColor;
        public Color UncheckedColor;
        public Color DisabledColor;
        public Text Quantity;


        public void OnBoostItemClick()
        {
            if (IsChecked)
            {
                UncheckBoost();
            }
            else
            {
                CheckBoost();
            }
        }

        public void CheckBoost()
        {
            IsChecked = true;
            BoostImage.color = CheckedColor;
            CheckImage.SetActive(true);
        }

        public void UncheckBoost()
        {
            IsChecked = false;
            // isDisabled only decides which color an uncheck restores; CheckBoost and
            // OnBoostItemClick do not read it.
            if (isDisabled)
            {
                BoostImage.color = DisabledColor;
            }
            else
            {
                BoostImage.color = UncheckedColor;
            }
            CheckImage.SetActive(false);
        }

        public void Disable()
        {
            isDisabled = true;
            LockImage.SetActive(true);
            BoostImage.color = DisabledColor;
        }

        /// <summary>
        /// Enable sets the unchecked color even when the item is still checked, and leaves
        /// IsChecked as it is.
        /// </summary>
        public void Enable()
        {
            isDisabled = false;
            LockImage.SetActive(false);
            BoostImage.color = UncheckedColor;
        }
    }
}
