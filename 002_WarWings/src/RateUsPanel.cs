/*
 * Lets the player rate the game with one to five stars and then submit or close. Each star handler
 * lights that many stars through ShowStars and stores the page to open: one to three stars store
 * the feedback form, four or five the store page. SubmitClick saves a shown flag, closes the
 * panel, then runs the stored action.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;

public class RateUsPanel : MyPanel
{
    private Action clickAction;
    public List<Image> StarImages;

    private void OpenGooglePlay()
    {
        Application.OpenURL("market://details?id=com.example.metalsky");
    }

    private void OpenFeedbackForm()
    {
        Application.OpenURL("https://feedback.example/forms/metalsky/viewform");
    }

    /// <summary>
    /// Hides every star, then enables the first number of them, so StarImages must hold at least
    /// five images.
    /// </summary>
    private void ShowStars(int number)
    {
        foreach (Image image in StarImages)
        {
            image.enabled = false;
        }
        for (int i = 0; i < number; ++i)
        {
            StarImages[i].enabled = true;
        }
    }

    public void Star1Click()
    {
        ShowStars(1);
        clickAction = OpenFeedbackForm;
    }

    public void Star2Click()
    {
        ShowStars(2);
        clickAction = OpenFeedbackForm;
    }

    public void Star3Click()
    {
        ShowStars(3);
        clickAction = OpenFeedbackForm;
    }

    public void Star4Click()
    {
        ShowStars(4);
        clickAction = OpenGooglePlay;
    }

    public void Star5Click()
    {
        ShowStars(5);
        clickAction = OpenGooglePlay;
    }

    /// <summary>
    /// If no star was clicked, clickAction is null and submitting only closes the panel.
    /// </summary>
    public void SubmitClick()
    {
        PlayerPrefs.SetInt("RateUsWasShown", 1);
        ClosePanel();
        if (clickAction != null)
        {
            clickAction();
        }
    }

    public void CloseClick()
    {
        // Closing resets RanksBCount to 0 and leaves RateUsWasShown unset.
        PlayerPrefs.SetInt("RanksBCount", 0);
        ClosePanel();
    }

    public override void OpenPanel(List<object> parameters = null)
    {
        gameObject.SetActive(true);
    }
}
