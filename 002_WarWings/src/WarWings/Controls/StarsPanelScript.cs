/*
 * Shows a tier from 1 to 5 by colouring five star images. It lights the last `tier` stars,
 * counting back from Star5.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Controls
{
    public class StarsPanelScript : MonoBehaviour
    {
        public Color InactiveColor;
        public Color ActiveColor;
        
        public Image Star1;
        public Image Star2;
        public Image Star3;
        public Image Star4;
        public Image Star5;
        
        /// <summary>
        /// Example: tier 3 sets Star3, Star4 and Star5 to ActiveColor and Star1 and Star2 to
        /// InactiveColor. A tier of 0 or above 5 matches no case, so the stars keep their previous
        /// colours.
        /// </summary>
        public void UpdatePanel(byte tier)
        {
            switch (tier)
            {
                case 1:
                    Star1.color = InactiveColor;
                    Star2.color = InactiveColor;
                    Star3.color = InactiveColor;
                    Star4.color = InactiveColor;
                    Star5.color = ActiveColor;
                    return;
                case 2:
                    Star1.color = InactiveColor;
                    Star2.color = InactiveColor;
                    Star3.color = InactiveColor; 
                    Star4.color = ActiveColor;
                    Star5.color = ActiveColor;
                    return;
                case 3:
                    Star1.color = InactiveColor;
                    Star2.color = InactiveColor;
                    Star3.color = ActiveColor;
                    Star4.color = ActiveColor;
                    Star5.color = ActiveColor;
                    return;
                case 4:
                    Star1.color = InactiveColor;
                    Star2.color = ActiveColor;
                    Star3.color = ActiveColor;
                    Star4.color = ActiveColor;
                    Star5.color = ActiveColor;
                    return;
                case 5:
                    Star1.color = ActiveColor;
                    Star2.color = ActiveColor;
                    Star3.color = ActiveColor;
                    Star4.color = ActiveColor;
                    Star5.color = ActiveColor;
                    return;
            }
        }
    }
}
