/*
 * One member slot in the fireteam panel. It switches between an empty state, with an active add
 * button, and an occupied state showing nickname, level, leader suffix and ready sprite. Clear and
 * SetMember each set the stored member and the visible state together, which keeps IsEmpty in step
 * with what is shown.
 */
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Controls
{
    public class FireteamSlotScript: MonoBehaviour
    {        
        public GameObject PlayerPanel;
        public Image AvatarImage;
        public Text NicknameText;
        public Text LevelText;
        public Image ReadyImage;
        public Sprite NotReadySprite;
        public Sprite ReadySprite;

        public Text AddText;

        private FireteamMember Member;

        /// <summary>
        /// A slot is empty until SetMember fills it, and again after Clear.
        /// </summary>
        public bool IsEmpty()
        {
            return Member == null;
        }

        /// <summary>
        /// The object holding AddText must also carry a Button. Otherwise GetComponent returns null
        /// and setting interactable throws.
        /// </summary>
        public void Clear()
        {
            Member = null;
            AddText.enabled = true;
            AddText.gameObject.GetComponent<Button>().interactable = true;
            PlayerPanel.SetActive(false);
        }

        public void SetMember(FireteamMember player)
        {
            Member = player;

            AddText.enabled = false;
            // The add button is disabled while the slot is occupied, and Clear re-enables it.
            AddText.gameObject.GetComponent<Button>().interactable = false;


            NicknameText.text = player.NickName;
            LevelText.text = player.Level.ToString();
            // The suffix is appended right after the nickname is written fresh, so repeated
            // SetMember calls never stack two suffixes.
            if (player.IsLeader)
            {
                NicknameText.text += " (L)";
            }
            if (player.IsReady)
            {
                ReadyImage.sprite = ReadySprite;
            }
            else
            {
                ReadyImage.sprite = NotReadySprite;
            }
            
            PlayerPanel.SetActive(true);
        }
    }
}
