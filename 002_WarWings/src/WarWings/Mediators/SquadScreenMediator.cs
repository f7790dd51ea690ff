/*
 * Holds scene references for the squad screen: the player's and the selected plane collections
 * with their item templates, a fireteam panel, an empty-slot template and the Go button. No setup
 * is needed beyond the base mediator.
 */
using UnityEngine;
using UnityEngine.UI;
using WarWings.Controls;
namespace WarWings.Mediators
{
    public class SquadScreenMediator : MediatorBase
    {
        public GameObject PlayerPlanesCollection;
        public GameObject SelectedPlanesCollection;
        public GameObject PlayerPlanesCollectionItem;
        public GameObject SelectedPlanesCollectionItem;
        public GameObject FireteamPanel;
        public InfoPanel BadPlanesCount;
        public GameObject EmptyPlaneSlot;
        public Button ButtonGo;
        public Text BUttonGoText;
        /// <summary>
        /// Searches by name on every call; if no object named Audio Source exists, the GetComponent
        /// call throws.
        /// </summary>
        public AudioSource GetMainAudioSource()
        {
            return GameObject.Find("Audio Source").GetComponent<AudioSource>();
        }

        protected override void AdditionalAwake()
        {
        }
    }
}
