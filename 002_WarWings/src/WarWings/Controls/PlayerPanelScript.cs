/*
 * Shows the player's name, level, rating, ID and experience progress. Start copies these values
 * from GameContext.Instance.Player into cache fields and fills the texts. After that, Update polls
 * the player each frame and redraws only the fields whose value differs from the cache. A change
 * of level also opens the new-level panel when the mediator is the main menu.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Mediators;

namespace WarWings.Controls
{
    public class PlayerPanelScript : MonoBehaviour
    {
        public Text NameText;
        public Text LevelText;
        public Text RatingText;
        public Text IdText;
        public Image ExperienceFiller;
        public Text ExperienceText;
        public MediatorBase Mediator;

        private int level;
        private int rating;
        private string nickName;
        private int experience;

        /// <summary>
        /// Experience is shown relative to the current level's threshold. Example: thresholds of
        /// 1000 for this level and 1500 for the next, with the player at 1200, give "200 / 500" and
        /// a fill of 0.4. With no next level, the text becomes "MAX" and the filler keeps its last
        /// value. The player's experience is read live here, not from the cached field.
        /// </summary>
        private void SetLevel()
        {
            var currentLevel = Mediator.NetworkManager.Storage.PlayerLevels.FirstOrDefault(l => l.Level == level);
            var nextLevel = Mediator.NetworkManager.Storage.PlayerLevels.FirstOrDefault(l => l.Level == level + 1);
            if (nextLevel != null)
            {
                ExperienceText.text = string.Format("{0} / {1}", GameContext.Instance.Player.Experience - currentLevel.Experience, nextLevel.Experience - currentLevel.Experience);
                ExperienceFiller.fillAmount = (float)(GameContext.Instance.Player.Experience - currentLevel.Experience) / (float)(nextLevel.Experience - currentLevel.Experience);
            }
            else
            {
                ExperienceText.text = "MAX";
            }
        }

        // Use this for initialization
        private void Start () {
            rating = GameContext.Instance.Player.Rating;
            RatingText.text = rating.ToString();
            
            level = GameContext.Instance.Player.Level;
            LevelText.text = level.ToString();
                
            nickName = GameContext.Instance.Player.NickName;
            NameText.text = nickName;

            IdText.text = string.Format("ID: {0}", GameContext.Instance.Player.Id);

            // Seeding every cache here means the first Update sees no change, so the new-level
            // panel is not opened on load.
            experience = GameContext.Instance.Player.Experience;
            SetLevel();
        }
	
        // Update is called once per frame
        private void Update ()
        {
            // Before a player exists, the cached values and texts are left unchanged.
            if (GameContext.Instance.Player == null)
            {
                return;
            }
            
            if (GameContext.Instance.Player.Rating != rating)
            {
                rating = GameContext.Instance.Player.Rating;
                RatingText.text = rating.ToString();
            }

            if (GameContext.Instance.Player.Level != level)
            {
                level = GameContext.Instance.Player.Level;
                LevelText.text = level.ToString();
                // The progress bar is redrawn against the new level's thresholds. The experience
                // check below may redraw it again in the same frame.
                SetLevel();
                
                // The new-level panel opens only when the owning mediator is a MainMenuMediator.
                // Under any other mediator, only the labels update.
                var mainMenuMediator = Mediator as MainMenuMediator;
                if (mainMenuMediator != null)
                {
                    mainMenuMediator.PanelController.OpenPanel(MyPanelType.NewLevelPanel);
                }
            }

            if (GameContext.Instance.Player.NickName != nickName)
            {
                nickName = GameContext.Instance.Player.NickName;
                NameText.text = nickName;
            }

            if (GameContext.Instance.Player.NickName != nickName)
            {
                nickName = GameContext.Instance.Player.NickName;
                NameText.text = nickName;
            }
            
            if (GameContext.Instance.Player.Experience != experience)
            {
                experience = GameContext.Instance.Player.Experience;
                SetLevel();
            }
        }
    }
}
