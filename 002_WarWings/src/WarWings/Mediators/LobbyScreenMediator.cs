/*
 * Holds the lobby scene's panels, loaders, countdown text and player line template, all set in the
 * Inspector; the mediator sets nothing up itself.
 */
using UnityEngine.UI;
using UnityEngine;

namespace WarWings.Mediators
{
    public class LobbyScreenMediator : MediatorBase
    {
        public GameObject TeamMatchPanel;
        public GameObject DeathMatchPanel;
        public GameObject AllPlayerPanel;
        public GameObject MyTeamPanel;
        public GameObject TheirTeamPanel;
        public GameObject lobbyPlayerLine;
        public Text CountdownTimer;
        public GameObject WholePanel;
        public GameObject BackButtonPanel;
        public GameObject LoaderPanel;
        public GameObject TutorialPanel;
        public GameObject TeamPlayLoader;
        public GameObject DeathMatchLoader;
        public GameObject BoostersDeathMatchLoader;

        /// <summary>
        /// Empty override, so nothing is looked up or created when the scene wakes.
        /// </summary>
        protected override void AdditionalAwake()
        {
        }
    }
}
