/*
 * Runs a bomb-practice scene. Awake mutes game sound, creates a TutorialManager and starts two
 * coroutines: one spawns the training plane and subscribes to its collision and bomb-hit events,
 * and the other shows either an intro line or the start panel. Tapping the panel resets the plane,
 * turns on the controls and starts GenerateObstacles, which keeps placing bomb targets ahead of
 * the plane. Each target a bomb hits raises _obstaclesHit; reaching BombObstaclesToHit, or
 * touching a "terminator" object, stops the plane and the spawner and shows an NPC line. NextTap
 * then either resets the game or returns to the start panel for another try.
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

public class BombTutorialController : ControllerBase<BombTutorialMediator>
{
	private readonly System.Random _rnd = new System.Random();
	public int BombObstaclesToHit;
	public int BombOstaclesFrequencySec;
	public int BombObstaclesYDelta;
	public int BombObstaclesStartPointX;
	public string BombTutorialStatusKey;
	public int FirstTargetInSec;


	/// <summary>
	/// Counts bomb hits in the current run; SetStatusText displays it and IsActivityEnded compares
	/// it with BombObstaclesToHit.
	/// </summary>
	private int _obstaclesHit;
	private PlaneController _myPlane;
	private TutorialManager _tutorialManager;
	private bool _isTutorial;

	private IEnumerator InstantiatePlane()
	{
		// _myPlane stays null until this point, so the event wiring below only exists after the
		// first frame has ended.
		yield return new WaitForEndOfFrame();

		var tutorialPlane = GameContext.Instance.Player.Planes.FirstOrDefault(p => p.ModelId == GameContext.Instance.GetPlaneIdToStartTraining());
		// This is set on the player's plane entry before the factory call receives it.
		tutorialPlane.AbilityClipSize = 99;

		Mediator.StallingBorderController.DrawStallingLine(Mediator, tutorialPlane.StallingHeight);
		var plane = Mediator.PlaneFactory.InstantiatePlane(tutorialPlane, Mediator.Spawn, 0, null, Team.None, false, false, 0, true);
		Mediator.CameraController.setPlaneToFollow(plane.transform);
		plane.GetPlaneController().TrailController.EnableSmoke();
		_myPlane = plane.GetPlaneController();
		// These three subscriptions route plane events to the handlers below, and OnDestroy
		// removes them.
		_myPlane.CollisionController.CollisionEvent.Subscribe(Collision);
		_myPlane.ProjectileHitEvent.Subscribe(ProjectileCollision);
        _myPlane.BombHitEvent.Subscribe(BombHitEvent);
		SoundManager.Instance.SetPlaneListenerActive();
	}

	private void NpcTalking(string text)
	{
		if (!Mediator.NpcTalkingArea.activeSelf)
		{
			Mediator.NpcTalkingArea.SetActive(true);
		}

		// Text is written only while the area is blank, so a second message is ignored until
		// NobodyTalking clears it. For example, once "bombtutorial_dead" is shown, a later
		// "bombtutorial_complete" would not replace it.
		if (string.IsNullOrWhiteSpace(Mediator.NpcText.text))
		{
			Mediator.NpcText.text = text;
		}
	}

	private void NobodyTalking()
	{
		Mediator.NpcText.text = string.Empty;
		if (Mediator.NpcTalkingArea.activeSelf)
		{
			Mediator.NpcTalkingArea.SetActive(false);
		}
	}

	private void ChangeBombTutorialPanelView(bool show)
	{
		Mediator.BombTutorialPanel.SetActive(show);
		// The start panel and the status text are never shown together.
		Mediator.StatusText.enabled = !show;
	}

	private IEnumerator StartActivity()
	{
		yield return new WaitForSeconds(3);
		// Players who have not finished this step get the intro line first; others go straight to
		// the start panel.
		if (!_tutorialManager.IsTutorialStepCompleted(TutorialStep.BombTraining))
		{
			NpcTalking(Mediator.Localize("bombtutorial_intro"));
		}
		else
		{
			ChangeBombTutorialPanelView(true);
		}
	}

	private void ClearObstacles()
	{
		foreach (Transform obstacle in Mediator.ObstaclesGroup.transform)
		{
			// Only children that carry a BombTargetController are removed; other objects in the
			// group stay.
			if (obstacle.gameObject.GetComponent<BombTargetController>() != null)
			{
				obstacle.GetComponent<BombTargetController>().DestroyMeWithRock();
			}
		}
	}

	private IEnumerator GenerateObstacles()
	{
		// The settings are copied once, when the coroutine starts, so later field changes do not
		// affect a run that is already going.
		var prefab = Mediator.BombObstaclePrefab;
		var frequency = BombOstaclesFrequencySec;
		var startPoint = BombObstaclesStartPointX;
		var yDelta = BombObstaclesYDelta;
		
		yield return new WaitForSeconds(FirstTargetInSec);

		while (true)
		{
			var obstacle = Instantiate(prefab, Mediator.ObstaclesGroup.transform, false);
			// Each target spawns startPoint units ahead of the plane, at the plane's depth, with a
			// random vertical offset around a height of 5. For example, with the plane at x=100,
			// startPoint 50 and yDelta 2, the target is placed at x=150 and the bounds passed are
			// -2 and 2.
			obstacle.transform.position = new Vector3(_myPlane.gameObject.transform.position.x + startPoint, 5 + _rnd.GetNextFloat(-yDelta, yDelta), _myPlane.gameObject.transform.position.z);
			obstacle.GetComponent<BombTargetController>().Init(Mediator);
			yield return new WaitForSeconds(frequency);
		}
	}

	private void ReturnPlaneToStart()
	{
		_myPlane.gameObject.transform.position = Mediator.Spawn.position;
		// The plane is reset to head along +x, the same direction the targets spawn ahead of it.
		_myPlane.MovementController.ForceDirection(new Vector3(1,0, 0));
	}

	private void ActivateJoystick()
	{
		Mediator.Joystick.gameObject.SetActive(true);
		Mediator.Joystick.ResetJoystickToCenter();
	}
	
	private void HideJoystick()
	{
		Mediator.Joystick.gameObject.SetActive(false);
	}

	private void SetStatusText(string text)
	{
		Mediator.StatusText.gameObject.SetActive(true);
		// The "%1" placeholder in the localized text becomes "hits/target", for example "3/10".
		Mediator.StatusText.text = Mediator.Localize(BombTutorialStatusKey).Replace("%1",$"{_obstaclesHit}/{BombObstaclesToHit}");
	}

	private void ShowFireButton()
	{
		Mediator.FireButton.gameObject.SetActive(true);
		_myPlane.SubscribeToFireButton();
	}

	private void ShowAbilityButton()
	{
		Mediator.AbilityButton.gameObject.SetActive(true);
	}

	private bool IsActivityEnded()
	{
		// Uses >= so extra hits still count as ended; with BombObstaclesToHit at 0, the first
		// check ends the run.
		return _obstaclesHit >= BombObstaclesToHit;
	}
	
	private void CheckActivityEnd()
	{
		if (IsActivityEnded())
		{
			if (!_tutorialManager.IsTutorialStepCompleted(TutorialStep.BombTraining))
			{
				// The step is saved only the first time it is completed.
				_tutorialManager.SetTutorialStep(TutorialStep.BombTraining);
			}
			_myPlane.MovementController.StopPlane();
			NpcTalking(Mediator.Localize("bombtutorial_complete"));
			// Stopping by name only works because GenerateObstacles was started with the same
			// string in TutorialPanelTap.
			StopCoroutine("GenerateObstacles");
		}
	}
	
	public void NextTap()
	{
		if (IsActivityEnded())
		{
			// After a finished run the game resets; otherwise the plane and targets are reset for
			// a retry.
			GameContext.ResetGame();
		}
		else
		{
			ReturnPlaneToStart();
			ClearObstacles();
			NobodyTalking();
			ChangeBombTutorialPanelView(true);

		}
	}

	public void TutorialPanelTap()
	{
		ActivateJoystick();
		ShowFireButton();
		ShowAbilityButton();
		// The plane is moved back to the start before it is set moving, so it does not begin from
		// where the last run ended.
		ReturnPlaneToStart();
		_myPlane.MovementController.StartPlane();
		ChangeBombTutorialPanelView(false);
		StartCoroutine("GenerateObstacles");
		SetStatusText("bombtutorial_status");
	}

	protected override void AdditionalAwake()
	{
		GameContext.Instance.SoundOn = false;
		SoundManager.Instance.LoadBattleCameraListener();
		_tutorialManager = new TutorialManager(Mediator);
		_isTutorial = !_tutorialManager.IsTutorialStepCompleted(TutorialStep.BombTraining);
		// These are started by name, so they can only be stopped by name.
		StartCoroutine("InstantiatePlane");
		StartCoroutine("StartActivity");
	}

	private void TargetDestroyed()
	{
		_obstaclesHit++;
		SetStatusText("bombtutorial_status");
		CheckActivityEnd();
	}

	private void BombHitEvent(GameObject gameObject)
	{
		switch (gameObject.tag)
		{
			// Only objects tagged "bombtarget" count; other bomb hits are ignored.
			case "bombtarget":
				gameObject.GetComponent<BombTargetController>().DestroyMe();
				TargetDestroyed();
				break;
		}
	}

	private void ProjectileCollision(GameObject gameobject)
	{
		switch (gameobject.tag)
		{
			
		}
	}

	private void Collision(GameObject gameobject)
	{
		switch (gameobject.tag)
		{
			// Hitting a "terminator" ends the run without changing the hit count, so NextTap goes
			// down the retry branch.
			case "terminator":
				_myPlane.MovementController.StopPlane();
				NpcTalking(Mediator.Localize("bombtutorial_dead"));
				StopCoroutine("GenerateObstacles");
				break;
		}
	}

	private void OnDestroy()
	{
		// Restores the sound setting that AdditionalAwake turned off.
		GameContext.Instance.SoundOn = true;
		_myPlane.CollisionController.CollisionEvent.Unsubscribe(Collision);
		_myPlane.ProjectileHitEvent.Unsubscribe(ProjectileCollision);
		_myPlane.BombHitEvent.Unsubscribe(BombHitEvent);
	}
	
}
