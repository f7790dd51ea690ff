/*
 * Runs a step-by-step in-game tutorial for flying and shooting. A TutorialManager holds the
 * current MainTutorialStep. Update applies each step's UI and plane setup once, and the code that
 * switches steps clears _stepPerformed so the next frame applies the new step. AdditionalAwake
 * starts two coroutines: one spawns the player's plane and subscribes to its hit events, the other
 * calls SwitchToNextStep after three seconds. During the flight and shoot steps a coroutine spawns
 * obstacles ahead of the plane; hits raise _obstaclesHit until the target is reached, and a
 * "terminator" collision moves to the failed step.
 */
using System;
using System.Collections;
using System.Linq;
using MS.Data.Entity;
using MS.Data.Extensions;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Controllers;
using WarWings.Extensions;
using WarWings.Mediators;
using WarWings.PlaneControllers;
using Random = System.Random;

public class MainTutorialController : ControllerBase<MainTutorialMediator>
{
    /// <summary>
    /// The shoot prefab must carry a FlyingTankController, because GenerateObbtacles calls Init on
    /// it and ClearObstacles sends it through DestroyMe.
    /// </summary>
    public GameObject FlightObstaclePrefab;
    public GameObject ShootObstaclePrefab;

    public GameObject ObstaclesGroup;

    /// <summary>
    /// Hits needed to finish the flight step; CheckAndUpdateStepStatus compares _obstaclesHit
    /// against it with &gt;=.
    /// </summary>
    public int FlightObstaclesToHit;
    /// <summary>
    /// Seconds between spawns, passed straight to WaitForSeconds in GenerateObbtacles.
    /// </summary>
    public int FlightOstaclesFrequencySec;
    /// <summary>
    /// Spawned obstacles get a random vertical offset between minus and plus this value, added to
    /// the plane's y; GenerateObbtacles uses it in both the flight and the shoot step.
    /// </summary>
    public int FlightObstaclesYDelta;
    /// <summary>
    /// Spawn x is the plane's current x plus this value; e.g. a plane at x = 100 with 40 here
    /// spawns at x = 140.
    /// </summary>
    public int FlightObstaclesStartPointX;
    /// <summary>
    /// Localized text whose "%1" is replaced by "hits/target", e.g. "2/5".
    /// </summary>
    public string FlightTutorialStatusKey;

    public int ShootObstaclesToHit;
    public int ShootOstaclesFrequencySec;
    public int ShootObstaclesYDelta;
    public int ShootObstaclesStartPointX;
    public string ShootTutorialStatusKey;

    public Text StatusText;

    private readonly Random _rnd = new Random();

    /// <summary>
    /// Hits in the current attempt. Failed steps and the start of the shoot step reset it to 0; the
    /// start of the flight step does not.
    /// </summary>
    private int _obstaclesHit = 0;
    
    private TutorialManager _tutorialManager;
    private PlaneController _myPlane;

    private bool _stepPerformed; //дабы показаывание действо выполнали один раз
    
    /// <summary>
    /// Tanks are removed through their own DestroyMe; all other children are passed to Destroy.
    /// </summary>
    private void ClearObstacles()
    {
        foreach (Transform child in ObstaclesGroup.transform)
        {
            if (child.gameObject.GetComponent<FlyingTankController>() != null)
            {
                child.GetComponent<FlyingTankController>().DestroyMe();
            }
            else
            {
                Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// The target is taken from the step before any switch. For example, with ShootObstaclesToHit =
    /// 5 and a fifth hit, the step moves to ShootTutorialComplete and the text still shows "5/5".
    /// </summary>
    private void CheckAndUpdateStepStatus(string key)
    {
        int obstaclesToHit = _tutorialManager.GetCurrentStep() == MainTutorialStep.ShootTutorialItself ? ShootObstaclesToHit : FlightObstaclesToHit;
        if (_obstaclesHit >= obstaclesToHit)
        {
            ClearObstacles();

            if (_tutorialManager.GetCurrentStep() == MainTutorialStep.FlightTutorialItself)
            {
                _tutorialManager.SwitchToFlightComplete();
            }
            if (_tutorialManager.GetCurrentStep() == MainTutorialStep.ShootTutorialItself)
            {
                _tutorialManager.SwitchToShootComplete();
            }
            // Lets Update apply the complete step on the next frame.
            _stepPerformed = false;
        }

        StatusText.text = Mediator.Localize(key).Replace("%1", $"{_obstaclesHit}/{obstaclesToHit}");
    }

    /// <summary>
    /// Waits for the end of the first frame, then spawns the plane with PlaneId 3, which the player
    /// must own, since plane is dereferenced right away.
    /// </summary>
    private IEnumerator InstantiatePlane()
    {
        yield return new WaitForEndOfFrame();

        var plane = GameContext.Instance.Player.Planes.FirstOrDefault(p => p.PlaneId == 3);
        
        Mediator.StallingBorderController.DrawStallingLine(Mediator, plane.StallingHeight);
       
        var planeGo = Mediator.PlaneFactory.InstantiatePlane(
            plane,
            Mediator.Spawn,
            0,
            null,
            Team.TeamA, 
            false,
            false,
            0,
            true);

        Mediator.CameraController.setPlaneToFollow(planeGo.transform);
        planeGo.GetPlaneController().TrailController.EnableSmoke();

        // OnDestroy unsubscribes these same handlers.
        _myPlane = planeGo.GetPlaneController();
        _myPlane.CollisionController.CollisionEvent.Subscribe(Collision);
        _myPlane.ProjectileHitEvent.Subscribe(ProjectileCollision);

        // SetPlaneListenerActive uses the plane's listener and audio source without null checks,
        // so SoundManager must already hold them.
        SoundManager.Instance.LoadBattleCameraListener();
        SoundManager.Instance.SetPlaneListenerActive();
    }
    
    /// <summary>
    /// Gives the scene three seconds before the first step change.
    /// </summary>
    private IEnumerator StartTutorial()
    {
        yield return new WaitForSeconds(3.0f);
        
        _tutorialManager.SwitchToNextStep();
    }

    /// <summary>
    /// The player's line is only filled when empty. Repeated calls keep the shown text, and each
    /// step takes one string from GetString.
    /// </summary>
    private void ImTalking()
    {
        Mediator.NpcText.text = string.Empty;
        if (Mediator.NpcTalkingArea.activeSelf)
            Mediator.NpcTalkingArea.SetActive(false);

        if (!Mediator.MeTalkingArea.activeSelf)
            Mediator.MeTalkingArea.SetActive(true);

        if (string.IsNullOrWhiteSpace(Mediator.MeText.text))
            Mediator.MeText.text = _tutorialManager.GetString();
    }
    
    /// <summary>
    /// Mirror of ImTalking for the NPC area.
    /// </summary>
    private void NpcTalking()
    {
        if (!Mediator.NpcTalkingArea.activeSelf)
            Mediator.NpcTalkingArea.SetActive(true);
        
        Mediator.MeText.text = string.Empty;
        if (Mediator.MeTalkingArea.activeSelf)
            Mediator.MeTalkingArea.SetActive(false);

        if (string.IsNullOrWhiteSpace(Mediator.NpcText.text))
            Mediator.NpcText.text = _tutorialManager.GetString();
    }
    
    private void NobodyTalking()
    {
        Mediator.NpcText.text = string.Empty;
        Mediator.MeText.text = string.Empty;
        if (Mediator.NpcTalkingArea.activeSelf)
            Mediator.NpcTalkingArea.SetActive(false);
        if (Mediator.MeTalkingArea.activeSelf)
            Mediator.MeTalkingArea.SetActive(false);
    }

    private void ChangeFlightTutorialPanelView(bool show)
    {
        Mediator.FlightTutorialPanel.SetActive(show);
    }

    private void ChangeShootTutorialPanelView(bool show)
    {
        Mediator.ShotTutorialPanel.SetActive(show);
    }

    /// <summary>
    /// Captures the step at start; any step other than the two tutorial steps ends the coroutine at
    /// once. After each wait the step is checked again, so no obstacle spawns once the step has
    /// changed.
    /// </summary>
    private IEnumerator GenerateObbtacles()
    {
        var currentStep =_tutorialManager.GetCurrentStep();
        int frequency = 0;
        int startPoint = 0;
        GameObject prefab = null;
        switch (currentStep)
        {
            case MainTutorialStep.FlightTutorialItself:
                prefab = FlightObstaclePrefab;
                frequency = FlightOstaclesFrequencySec;
                startPoint = FlightObstaclesStartPointX;
                break;
            case MainTutorialStep.ShootTutorialItself:
                prefab = ShootObstaclePrefab;
                frequency = ShootOstaclesFrequencySec;
                startPoint = ShootObstaclesStartPointX;
                break;
            default:
                yield break;
        }
        
       while (true)
        {
            yield return new WaitForSeconds(frequency);
            if (_tutorialManager.GetCurrentStep() != currentStep)
                yield break;
            
            var obstacle = Instantiate(prefab, ObstaclesGroup.transform, false);
            // Example: plane at (100, 20, 0), startPoint 40 and a random offset of -3 gives (140,
            // 17, 0).
            obstacle.transform.position = new Vector3(_myPlane.gameObject.transform.position.x + startPoint,  _myPlane.gameObject.transform.position.y + _rnd.GetNextFloat(-FlightObstaclesYDelta, FlightObstaclesYDelta), _myPlane.gameObject.transform.position.z);
            // Passing TargetDestroyed makes a destroyed tank count as a hit.
            if (_tutorialManager.GetCurrentStep() == MainTutorialStep.ShootTutorialItself)
                obstacle.GetComponent<FlyingTankController>().Init(Mediator, TargetDestroyed);

        }
        
    }

    /// <summary>
    /// Puts the plane back at the spawn point, facing +x, the axis along which obstacles spawn
    /// ahead of it.
    /// </summary>
    private void ReturnPlaneToStart()
    {
        _myPlane.gameObject.transform.position = Mediator.Spawn.position;
        _myPlane.MovementController.ForceDirection(new Vector3(1f, 0, 0));
    }

    private void ActivateJoystick()
    {
        // Recenters the stick each time it is shown.
        Mediator.Joystick.gameObject.SetActive(true);
        Mediator.Joystick.ResetJoystickToCenter();
    }

    private void HideJoystick()
    {
        Mediator.Joystick.gameObject.SetActive(false);
    }

    private void SetStatusText(string text)
    {
        StatusText.gameObject.SetActive(true);
        StatusText.text = text;
    }

    private void ShowFireButton()
    {
        Mediator.FireButton.gameObject.SetActive(true);
        // Wires the shown fire button to the plane's shooting.
        _myPlane.SubscribeToFireButton();
    }

    /// <summary>
    /// Callback given to each tank in the shoot step.
    /// </summary>
    private void TargetDestroyed()
    {
        _obstaclesHit += 1;
        CheckAndUpdateStepStatus(ShootTutorialStatusKey);
    }
    
    /// <summary>
    /// Only "flyingtank" targets take damage, equal to the plane's GunDamage; other tags are
    /// ignored.
    /// </summary>
    private void ProjectileCollision(GameObject gameobject)
    {
        switch (gameobject.tag)
        {
            case "flyingtank":
            {
                gameobject.GetComponent<FlyingTankController>().DecreaseHealth(_myPlane.PlaneParameters.GunDamage);
                break;
            }
        }
    }
    private void Collision(GameObject gameobject)
    {
        switch (gameobject.tag)
        {
            case "tutorialtarget":
            {//при столкновении с шаром засчитывается попадание
                Destroy(gameobject);
                _obstaclesHit += 1;
                CheckAndUpdateStepStatus(FlightTutorialStatusKey);
                break;
            }
            // Failure: stops the plane, removes obstacles and switches to the failed step that
            // matches the current one.
            case "terminator":
            {
                _myPlane.MovementController.StopPlane();
                ClearObstacles();
                if (_tutorialManager.GetCurrentStep() == MainTutorialStep.FlightTutorialItself)
                {
                    _tutorialManager.SwitchToFlightFailed();
                }
                if (_tutorialManager.GetCurrentStep() == MainTutorialStep.ShootTutorialItself)
                {
                    _tutorialManager.SwitchToShootFailed();
                }
                _stepPerformed = false;
                break;
            }
            // Completes the flight step directly, whatever the hit count.
            case "flightstepcompleted":
            {
                _myPlane.MovementController.StopPlane();
                _tutorialManager.SwitchToFlightComplete();
                _stepPerformed = false;
                break;
            }
        }
    }

    public void NextTap()
    {
        // After the shoot step is complete, a tap records the Main tutorial step and resets
        // the game instead of advancing.
        if (_tutorialManager.GetCurrentStep() == MainTutorialStep.ShootTutorialComplete)
        {
            _tutorialManager.SetTutorialStep(TutorialStep.Main);
            GameContext.ResetGame();
        }
        else
        {
            _tutorialManager.SwitchToNextStep();
        }

        // Lets Update apply whatever step is now current.
        _stepPerformed = false;
    }

    public void StartGameAndCloseComix()
    {
        Mediator.ComixPanel.SetActive(false);
    }


    /// <summary>
    /// Music is off during the tutorial and OnDestroy turns it back on. The coroutines are started
    /// by name, so these methods must stay on this component.
    /// </summary>
    protected override void AdditionalAwake()
    {
        GameContext.Instance.SoundOn = false;
        _tutorialManager = new TutorialManager(Mediator);
        StartCoroutine(nameof(InstantiatePlane));
        StartCoroutine(nameof(StartTutorial));
    }
    
    private void OnDestroy()
    {
        GameContext.Instance.SoundOn = true;
        // The plane may not exist if the object is destroyed before InstantiatePlane has finished.
        if (_myPlane != null && _myPlane.gameObject != null)
        {
            _myPlane.CollisionController.CollisionEvent.Unsubscribe(Collision);
            _myPlane.ProjectileHitEvent.Unsubscribe(ProjectileCollision);
        }
    }

    /// <summary>
    /// After a step is applied, nothing runs until a transition clears the flag. An unlisted step
    /// returns without setting it, so such steps are checked again every frame.
    /// </summary>
    private void Update()
    {
        if (_stepPerformed)
            return;

        switch (_tutorialManager.GetCurrentStep())
        {
            case MainTutorialStep.HelloFromNPC:
                _myPlane.MovementController.StopPlane();
                NpcTalking();
                break;
            case MainTutorialStep.AboutPlayer:
                ImTalking();
                break;
            case MainTutorialStep.ShowWhatYouCan:
                NpcTalking();
                break;
            case MainTutorialStep.FlightTutorialHelp:
                NobodyTalking();
                ActivateJoystick();
                ReturnPlaneToStart();
                _myPlane.MovementController.StopPlane();
                ChangeFlightTutorialPanelView(true);
                break;
            // Resets the plane and starts spawning; the hit count is not reset here, so it keeps
            // its value from before this step starts.
            case MainTutorialStep.FlightTutorialItself:
                NobodyTalking();
                ReturnPlaneToStart();
                ChangeFlightTutorialPanelView(false);
                _myPlane.MovementController.StartPlane();
                StartCoroutine(GenerateObbtacles());
                SetStatusText(Mediator.Localize(FlightTutorialStatusKey).Replace("%1", $"{_obstaclesHit}/{FlightObstaclesToHit}"));
                break;
            case MainTutorialStep.FlightTutorialFailed:
                NpcTalking();
                _obstaclesHit = 0;
                break;
            case MainTutorialStep.FLightTutorialComplete:
                NpcTalking();
                _myPlane.MovementController.StopPlane();
                HideJoystick();
                StatusText.gameObject.SetActive(false);
                break;
            case MainTutorialStep.ShootTutorialHelp:
                NobodyTalking();
                ActivateJoystick();
                ShowFireButton();
                ReturnPlaneToStart();
                _myPlane.MovementController.StopPlane();
                ChangeShootTutorialPanelView(true);
                break;
            // Resets the hit count before writing the status, so it always starts at "0/target".
            case MainTutorialStep.ShootTutorialItself:
                NobodyTalking();
                _obstaclesHit = 0;
                ChangeShootTutorialPanelView(false);
                ReturnPlaneToStart();
                _myPlane.MovementController.StartPlane();
                StartCoroutine(GenerateObbtacles());
                SetStatusText(Mediator.Localize(ShootTutorialStatusKey).Replace("%1", $"{_obstaclesHit}/{ShootObstaclesToHit}"));
                break;
            case MainTutorialStep.ShootTutorialFailed:
                NpcTalking();
                _obstaclesHit = 0;
                break;
            case MainTutorialStep.ShootTutorialComplete:
                _myPlane.MovementController.StopPlane();
                NpcTalking();
                break;
            default:
                return;
        }
        _stepPerformed = true;
    }
}
