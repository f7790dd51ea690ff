/*
 * Tracks the main tutorial step in memory, maps it to localized text, and records finished
 * tutorial flags on the player and the server. The step starts at the enum's zero value. It moves
 * on through SwitchToNextStep or is set directly by the SwitchTo methods.
 */
using System;
using MS.Data;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response;
using MS.Data.Entity;
using WarWings.Context;
using WarWings.Helpers;
using WarWings.Mediators;

public class TutorialManager
{
    MainTutorialStep _currentStep;
    MediatorBase _mediator;
    
    public TutorialManager(MediatorBase mediator)
    {
        _mediator = mediator;
    }
    
    public void SwitchToNextStep()
    {
        // Complete has no next step, so callers check IsComplete first.
        if (_currentStep == MainTutorialStep.Complete)
        {
            throw new Exception("Can not switch - tutorial is over, use IsComplete method to check");
        }
        // A failed step goes back to its attempt step for a retry, and flight completion jumps
        // straight to ShootTutorialHelp. Any other step moves to the enum value one higher, so the
        // enum order defines the sequence.
        if (_currentStep == MainTutorialStep.FlightTutorialFailed)
        {
            _currentStep = MainTutorialStep.FlightTutorialItself;
        }
        else if (_currentStep == MainTutorialStep.FLightTutorialComplete)
        {
            _currentStep = MainTutorialStep.ShootTutorialHelp;
        }
        else if (_currentStep == MainTutorialStep.ShootTutorialFailed)
        {
            _currentStep = MainTutorialStep.ShootTutorialItself;
        }
        else
        {
            _currentStep = (MainTutorialStep)((byte)_currentStep + 1);
        }
    }

    public bool IsComplete()
    {
        if (_currentStep == MainTutorialStep.Complete)
        {
            return true;
        }
        return false;
    }

    public MainTutorialStep GetCurrentStep()
    {
        return _currentStep;
    }

    public string GetString()
    {
        // For example, ShootTutorialHelp reads the key "tutorial_shoottutorialhelp".
        return _mediator.Localize("tutorial_" + _currentStep.ToString().ToLower());   
    }

    public void SwitchToFlightFailed()
    {
        _currentStep = MainTutorialStep.FlightTutorialFailed;
    }

    public void SwitchToFlightComplete()
    {
        _currentStep = MainTutorialStep.FLightTutorialComplete;
    }
	
    public void SwitchToShootComplete()
    {
        _currentStep = MainTutorialStep.ShootTutorialComplete;
    }

    public void SwitchToShootFailed()
    {
        _currentStep = MainTutorialStep.ShootTutorialFailed;
    }
    
    public void SetTutorialStep(TutorialStep tutorialStep)
    {
        // The flag is ORed in locally before the request is sent. A status holding flag A that
        // gets flag B then holds both, even when the server reply fails, which only logs an error.
        GameContext.Instance.Player.TutorialStatus |= tutorialStep;

        _mediator.NetworkManager.SendToServer(new UpdateTutorialStatusRequest(tutorialStep), true, (response) =>
        {
            if (!response.Success)
            {
                MyLogger.LogError("Error setting tutorial step: " + response.Message);
                return;
            }
            MyLogger.Log("Tutorial updated successfully");
        }, null);
    }

    public bool IsTutorialStepCompleted(TutorialStep tutorialStep)
    {
        return GameContext.Instance.Player.IsTutorialStepCompleted(tutorialStep);
    }
}
