/*
 * Level-up reward popup. On open it looks up the rewards for the player's current level, fills in
 * the soft and hard currency amounts and shows itself; claiming only closes it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Helpers;

public class NewLevelPanelScript : MyPanel
{
    public Text NewLevelText;
    public Text ScCountText;
    public Text HcCountText;
    public Text BoxCountText;
    public Image ScImage;
    public Image HcImage;
    public Image BoxImage;
    public GameObject HC;
    public GameObject SC;
    public GameObject Box;


    public void OnClaimClick()
    {
        ClosePanel();
    }

    /// <summary>
    /// Parameters are ignored; everything comes from the player's current level.
    /// </summary>
    public override void OpenPanel(List<object> parameters = null)
    {
        UpdatePanel();
    }

    private void UpdatePanel()
    {
        // FirstOrDefault takes the first entry whose Level equals the player's level, so any later
        // duplicate is ignored.
        var levelParameters =
            Mediator.NetworkManager.Storage.PlayerLevels.FirstOrDefault(l =>
                l.Level == GameContext.Instance.Player.Level);

        // With no matching level entry the panel closes without being filled, and through
        // ClosePanel that reopens the main panel.
        if (levelParameters == null)
        {
            MyLogger.LogError("NewLevelPanelScript: Level not found: " +
                              GameContext.Instance.Player.Level);
            ClosePanel();
            return;
        }

        NewLevelText.text = GameContext.Instance.Player.Level.ToString();
        ScCountText.text = levelParameters.Money.ToString();
        HcCountText.text = levelParameters.Gold.ToString();
        BoxCountText.text = "1";
        ScImage.sprite = Mediator.ResourceController.ScSprite;
        HcImage.sprite = Mediator.ResourceController.HcSprite;
        // The box row is always hidden. The soft and hard currency rows show only when their
        // amount is positive.
        Box.SetActive(false);
        if (levelParameters.Money > 0)
        {
            SC.SetActive(true);
        }
        else
        {
            SC.SetActive(false);
        }

        if (levelParameters.Gold > 0)
        {
            HC.SetActive(true);
        }
        else
        {
            HC.SetActive(false);
        }

        // Activation comes last, so the panel appears only after its texts, sprites and rows are
        // set.
        gameObject.SetActive(true);
    }
}
