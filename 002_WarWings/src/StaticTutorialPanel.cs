/*
 * Configures and shows a tutorial overlay. Init writes the localized text and stores the close
 * callback. It then shows or hides the tap-to-continue text, the tap area and each assigned
 * optional button or hint by its flag, and activates the panel. SkipClick closes the panel at any
 * time, while PanelTap closes it only when Init enabled tap-to-continue; both hide the panel and
 * then run the callback. Each Init call resets every assigned element, so one panel can be reused
 * for successive steps.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Mediators;

public class StaticTutorialPanel : MonoBehaviour
{
    public Text TutorialText;
    public Text TapToContinueText;
    public GameObject SkipButton;
    public GameObject TrainingButton;
    public GameObject PlayButton;
    public GameObject BoxButton;
    public GameObject GoalsButton;
    public Button TapPanel;
    public GameObject SquadScreenPlayButton;
    public GameObject GameModeSelector;
    public GameObject Wingman;
    public GameObject LeaveButton;
    public GameObject BoxesHint;
    public GameObject GoalsHint;
    public GameObject DeathmatchHint;
    
    private MediatorBase _mediator;
    private Action _closeCallback;
    bool _tapToContinue;

    public void Init(MediatorBase mediator, string text, Action closeCallback, bool showSkipButton = false, bool tapToContinue = false, bool showTrainingButton = false, 
    bool showPlayButton = false, bool showBoxButton = false, bool showGoalsButton = false, bool showSquadPlayButton = false, bool showGameModeSelector = false,
    bool wingmanShow = false, bool leaveShow = false, bool boxesShow = false, bool goalsShow = false, bool deathmatchShow = false)
    {
        // TapToContinueText and TapPanel are used without a null check, so both must be assigned
        // in the inspector.
        if (tapToContinue)
        {
            TapToContinueText.enabled = true;
            TapPanel.gameObject.SetActive(true);
        }
        else
        {
            TapToContinueText.enabled = false;
            TapPanel.gameObject.SetActive(false);
        }
        // Kept so PanelTap ignores taps on a panel opened without tap-to-continue.
        _tapToContinue = tapToContinue;

        _mediator = mediator;
        TutorialText.text = mediator.Localize(text);
        _closeCallback = closeCallback;
        
        // Each optional element is touched only when assigned; unassigned ones are skipped and
        // keep whatever state they had. Since every flag defaults to false, Init with only text
        // and a callback hides every assigned optional element.
        if (SkipButton != null)
        {
            if (showSkipButton)
            {
                SkipButton.SetActive(true);    
            }
            else
            {
                SkipButton.SetActive(false);
            }
        }
        
        if (TrainingButton != null)
        {
            if (showTrainingButton)
            {
                TrainingButton.SetActive(true);    
            }
            else
            {
                TrainingButton.SetActive(false);
            }
        }
        
        if (PlayButton != null)
        {
            if (showPlayButton &&  PlayButton != null)
            {
                PlayButton.SetActive(true);    
            }
            else
            {
                PlayButton.SetActive(false);
            }
        }

        if (BoxButton != null)
        {
            if (showBoxButton && BoxButton != null)
            {
                BoxButton.SetActive(true);    
            }
            else
            {
                BoxButton.SetActive(false);
            }
        }

        if (GoalsButton != null)
        {
            if (showGoalsButton && GoalsButton != null)
            {
                GoalsButton.SetActive(true);
            }
            else
            {
                GoalsButton.SetActive(false);
            }
        }

        if (SquadScreenPlayButton != null)
        {
            if (showSquadPlayButton && SquadScreenPlayButton != null)
            {
                SquadScreenPlayButton.SetActive(true);
            }
            else
            {
                SquadScreenPlayButton.SetActive(false);
            }
        }
        
        if (GameModeSelector != null)
        {
            if (showGameModeSelector && GameModeSelector != null)
            {
                GameModeSelector.SetActive(true);
            }
            else
            {
                GameModeSelector.SetActive(false);
            }
        }
        
        // These elements take their flag directly through SetActive, with the same effect as the
        // if/else blocks above.
        if (Wingman != null)
        {
            Wingman.SetActive(wingmanShow);
        }

        if (LeaveButton != null)
        {
            LeaveButton.SetActive(leaveShow);
        }

        if (BoxesHint != null)
        {
            BoxesHint.SetActive(boxesShow);
        }

        if (GoalsHint != null)
        {
            GoalsHint.SetActive(goalsShow);
        }

        if (DeathmatchHint != null)
        {
            DeathmatchHint.SetActive(deathmatchShow);
        }

        // The panel is activated even if it was already active, so Init can reconfigure a panel
        // that is on screen.
        gameObject.SetActive(true);
    }

    public void SkipClick()
    {
        // Hiding comes before the callback, so a callback that calls Init again on this same panel
        // leaves it shown; in the other order the new step would be hidden at once.
        gameObject.SetActive(false);
        // A null callback is allowed and just closes the panel.
        _closeCallback?.Invoke();
    }

    public void PanelTap()
    {
        if (_tapToContinue)
        {
            gameObject.SetActive(false);
            // Same order as in SkipClick, so a callback may reopen this panel.
            _closeCallback?.Invoke();
        }	
    }
}
