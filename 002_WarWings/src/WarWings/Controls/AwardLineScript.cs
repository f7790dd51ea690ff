/*
 * Sets the text of one reward line from a reward type and an amount, as a short label followed by
 * the number. For a chest the amount is shown as a box type instead of a number.
 */
using System;

using MS.Data.Entity;

using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Controls
{
    public class AwardLineScript : MonoBehaviour
    {
        public Sprite RewardImage;
        public Text RewardText;
        
        public void PanelUpdate(RewardType rewardType, int value)
        {
            switch (rewardType)
            {
                case RewardType.SC:
                    RewardText.text = string.Format("SC: {0}", value);
                    break;
                case RewardType.Experience:
                    RewardText.text = string.Format("Exp: {0}", value);
                    break;
                case RewardType.HC:
                    RewardText.text = string.Format("HC: {0}", value);
                    break;
                case RewardType.Chest:
                    // The amount is narrowed to a byte before the cast, so only its low eight bits
                    // pick the box type: 257 gives 1. The result prints as the enum member name.
                    RewardText.text = string.Format("Chest: {0}", (MS.Data.Entity.Boxes.BoxType) (byte) value);
                    break;
                case RewardType.Rating:
                    RewardText.text = string.Format("Rating: {0}", value);
                    break;
                default:
                    // Any reward type without a case here throws, so a new type needs its own
                    // label.
                    throw new ArgumentOutOfRangeException();
            }

        }
    }
}
