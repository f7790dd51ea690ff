/*
 * Fills one leaderboard row from a ShortPlayerInfo. Place, name, level and rating are shown as
 * text, and places 1 to 3 get a chalice. When the row's Photon user id equals the network
 * manager's, the name and place are tinted orange-gold.
 */
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Mediators;

public class PlayerRatingLine : MonoBehaviour
{
    public Text PlaceText;
    public Text NameText;
    public Text LevelText;
    public Text RatingText;
    public GameObject FirstPlaceChalice;
    public GameObject SecondPlaceChalice;
    public GameObject ThirdPlaceChalice;

    private MainMenuMediator Mediator;
    
    public void UpdatePanel(MainMenuMediator mediator, ShortPlayerInfo player)
    {
        Mediator = mediator;
        NameText.text = player.NickName;
        LevelText.text = $"{player.Level}";
        RatingText.text = $"{player.Rating}";
        PlaceText.text = $"{player.Place}";
        // Only places 1, 2 and 3 switch a chalice on; other places leave the chalices as they are.
        switch (player.Place)
        {
            case 1:
                FirstPlaceChalice.SetActive(true);
                break;
            case 2:
                SecondPlaceChalice.SetActive(true);
                break;
            case 3: 
                ThirdPlaceChalice.SetActive(true);
                break;
        }
        

        if (player.CurrentPhotonUserId == Mediator.NetworkManager.PhotonUserId)
        {
            NameText.color = new Color32(252, 174, 0, 255);
            PlaceText.color = new Color32(252, 174, 0, 255);
        }

    }
}
