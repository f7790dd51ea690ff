/*
 * Fills one lobby line with a player's nickname, level, up to three plane images and a background
 * colored by team.
 */
using System.Collections.Generic;
using WarWings.Mediators;
using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Controls
{
    public class LobbyPlayerLine: MonoBehaviour
    {
        public Image PlaneImage1;
        public Image PlaneImage2;
        public Image PlaneImage3;
        public Image BgImage;
        public Text PlayerLevelText;
        public Text PlayerNickname;
        public Color MyTeamColor;
        public Color EnemyTeamColor;

        /// <summary>
        /// planes must hold at least one id, because planes[0] is read unchecked. The second and
        /// third images are hidden when their plane is missing; for example, a two-plane list hides
        /// only PlaneImage3. Nothing here reactivates them, so a reused line keeps them hidden.
        /// </summary>
        public void SetInfo(MediatorBase mediator, string nickname, int level, List<int> planes, bool isEnemyTeam = false)
        {
            PlayerNickname.text = nickname;
            PlayerLevelText.text = $"{level}";

            PlaneImage1.sprite = mediator.GetPlaneImageFromResourceByPlaneId(planes[0]);
            if (planes.Count > 1)
            {
                PlaneImage2.sprite = mediator.GetPlaneImageFromResourceByPlaneId(planes[1]);
            }
            else
            {
                PlaneImage2.gameObject.SetActive(false);
            }

            if (planes.Count > 2)
            {
                PlaneImage3.sprite = mediator.GetPlaneImageFromResourceByPlaneId(planes[2]);
            }
            else
            {
                PlaneImage3.gameObject.SetActive(false);
            }

            BgImage.color = isEnemyTeam ? EnemyTeamColor : MyTeamColor;
        }
    }
}
