using System.Linq;
using MS.Data.Entity;
using WarWings.Context;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Locks or unlocks a button every frame from the tutorial, level and upgrade-card conditions.
/// </summary>
public class LockedButtonController : MonoBehaviour
{
    public Button Button;
    public GameObject LockedPanel;
    
    [Header("Tutorial unlock")]
    public bool TutorialRelated;
    public TutorialStep TutorialStep;
    
    [Header("Player Level unlock")]
    public byte Level;
    public Text LevelText;

    [Header("Upgrades existance unlock")]
    public bool UpgradesExistanceRelated;

    void Start()
    {
        LevelText.enabled = false;
    }

    /// <summary>
    /// Changes only the values that differ, since this runs every frame.
    /// </summary>
    private void LockButton()
    {
        if (!LockedPanel.activeSelf)
        {
            LockedPanel.SetActive(true);        
        }

        if (Button.interactable)
        {
            Button.interactable = false;        
        }
    }

    private void UnlockButton()
    {
        if (LockedPanel.activeSelf)
        {
            LockedPanel.SetActive(false);        
        }

        if (!Button.interactable)
        {
            Button.interactable = true;        
        }
    }

    /// <summary>
    /// The checks run in order, and a later one overrides an earlier one in the same frame. The
    /// level check always runs, so with Level 0 it unlocks unless the tutorial check locked or the
    /// upgrade check follows and locks.
    /// </summary>
    void Update()
    {
        // check tutorial-dependence
        if (TutorialRelated)
        { 
            if (GameContext.Instance.Player.IsTutorialStepCompleted(TutorialStep))
            {
                UnlockButton();
            }
            else
            {
                LockButton();
            }
        }

        // check player level dependence
        if (GameContext.Instance.Player.Level >= Level)
        {
            if (!TutorialRelated || GameContext.Instance.Player.IsTutorialStepCompleted(TutorialStep))
            {
                UnlockButton();
            }

            if (LevelText.enabled)
            {
                LevelText.enabled = false;
            }
        }
        else
        {
            LockButton();
            
            // The level number shows only while the level requirement is not met. Start hides it
            // at first.
            LevelText.text = Level.ToString();
            if (!LevelText.enabled)
            {
                LevelText.enabled = true;
            }
        }
        
        // check player upgrade cards existance
        if (UpgradesExistanceRelated)
        {
            if(GameContext.Instance.Player.UpgradeCards.Any()){
                UnlockButton();
            }
            else
            {
                LockButton();
            }
        }
    }
}
