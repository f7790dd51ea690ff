/*
 * Each value is read once in Start, then compared every frame in Update, and its UI is redrawn
 * only when it changes. SC and HC come from the player. Token counts come from the wallet, keyed
 * by the Ids of the small and large box-token entities from storage. Token targets are read once
 * from storage parameters, so they do not follow later changes. A chest indicator is shown when
 * its token count reaches its target. Every box text and indicator is optional and null-checked.
 */
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Mediators;

namespace WarWings.Controls
{
    /// <summary>
    /// HC, SC and box token counters control
    /// </summary>
    public class ProgressPanelScript : MonoBehaviour
    {
        public Text SCText;
        public Text HCText;

        public Text SmallBoxText;
        public Text LargeBoxText;
        
        public MediatorBase _mediator;
        public GameObject NewSmallChestEnabled;
        public GameObject NewLargeChestEnabled;

        private int sc; 
        private int hc;
        private int boxCount;
        private int newBoxCount;
        
        /// <summary>
        /// These hold the counts last drawn. The new* fields hold the count read in the current
        /// frame, and the two are compared to decide whether to redraw.
        /// </summary>
        private uint smallTokensCount;
        private uint largeTokensCount; 

        private uint newSmallTokensCount;
        private uint newLargeTokensCount;
        /// <summary>
        /// These hold the number of tokens needed to open a box, taken from
        /// "SmallBoxTokensToOpenBox" and "LargeBoxTokensToOpenBox". They are set only in Start.
        /// </summary>
        private uint smallTokensMax; 
        private uint largeTokensMax; 

	    // Use this for initialization
	    private void Start () 
	    {
            sc = GameContext.Instance.Player.SC;
		    SCText.text = sc.ToString();
            hc = GameContext.Instance.Player.HC;
            HCText.text = hc.ToString();

            var smallBox = _mediator.NetworkManager.Storage.GetSmallBoxTokens();
            var largeBox = _mediator.NetworkManager.Storage.GetLargeBoxTokens();
            
            smallTokensCount = GameContext.Instance.Player.Wallet.GetAvailableQuantity(smallBox.Id);
            smallTokensMax = (uint)_mediator.NetworkManager.Storage.GetParameterValue<int>("SmallBoxTokensToOpenBox");
            
            largeTokensCount = GameContext.Instance.Player.Wallet.GetAvailableQuantity(largeBox.Id);
            largeTokensMax = (uint)_mediator.NetworkManager.Storage.GetParameterValue<int>("LargeBoxTokensToOpenBox");

            if (SmallBoxText != null)
            {
                // Example: 7 tokens with a target of 10 displays "7/10".
                SmallBoxText.text = string.Format("{0}/{1}", smallTokensCount, smallTokensMax);
            }

            if (LargeBoxText != null)
            {
                LargeBoxText.text = string.Format("{0}/{1}", largeTokensCount, largeTokensMax);
            }

            // The indicator turns on once the count reaches the target. With a target of 10, a
            // count of 10 or more turns it on and 9 turns it off.
            if (smallTokensCount >= smallTokensMax && NewSmallChestEnabled != null)
            {
                NewSmallChestEnabled.SetActive(true);
            }
            else if (NewSmallChestEnabled != null)
            {
                NewSmallChestEnabled.SetActive(false);
            }

            if (largeTokensCount >= largeTokensMax && NewLargeChestEnabled != null)
            {
                NewLargeChestEnabled.SetActive(true);
            }
            else if (NewLargeChestEnabled != null)
            {
                NewLargeChestEnabled.SetActive(false);
            }
        }
	
        // Update is called once per frame
        private void Update ()
        {
            // Update does nothing until a mediator is assigned and a player exists, since both are
            // needed for the lookups below.
            if (_mediator == null)
            {
                return;
            }
            
            if (GameContext.Instance == null || GameContext.Instance.Player == null)
            {
                return;
            }

            if (GameContext.Instance.Player.SC != sc)
            {
                sc = GameContext.Instance.Player.SC;
                SCText.text = sc.ToString();
            }

            if (GameContext.Instance.Player.HC != hc)
            {
                hc = GameContext.Instance.Player.HC;
                HCText.text = hc.ToString();
            }

            // The box-token entities are looked up again every frame, because their Ids are needed
            // to read wallet quantities.
            var smallBox = _mediator.NetworkManager.Storage.GetSmallBoxTokens();
            newSmallTokensCount = GameContext.Instance.Player.Wallet.GetAvailableQuantity(smallBox.Id);

            var largeBox = _mediator.NetworkManager.Storage.GetLargeBoxTokens();
            newLargeTokensCount = GameContext.Instance.Player.Wallet.GetAvailableQuantity(largeBox.Id);

            // The text and indicator are refreshed only when the wallet quantity differs from the
            // last drawn count.
            if (newSmallTokensCount != smallTokensCount)
            {
                smallTokensCount = newSmallTokensCount;
                
                if (SmallBoxText != null)
                {
                    SmallBoxText.text = SmallBoxText.text = string.Format("{0}/{1}", smallTokensCount, smallTokensMax);;
                }
                
                // The same rule as in Start: the indicator is on when the count is greater than or
                // equal to the target read at startup.
                if (smallTokensCount >= smallTokensMax && NewSmallChestEnabled != null)
                {
                    NewSmallChestEnabled.SetActive(true);
                }
                else if (NewSmallChestEnabled != null)
                {
                    NewSmallChestEnabled.SetActive(false);
                }
            }

            // The large box follows the same steps as the small one, using its own counts and
            // target.
            if (newLargeTokensCount != largeTokensCount)
            {
                largeTokensCount = newLargeTokensCount;
                
                if (LargeBoxText != null)
                {
                    LargeBoxText.text = LargeBoxText.text = string.Format("{0}/{1}", largeTokensCount, largeTokensMax);
                }
                
                if (largeTokensCount >= largeTokensMax && NewLargeChestEnabled != null)
                {
                    NewLargeChestEnabled.SetActive(true);
                }
                else if (NewLargeChestEnabled != null)
                {
                    NewLargeChestEnabled.SetActive(false);
                }
            }
        }
    }
}
