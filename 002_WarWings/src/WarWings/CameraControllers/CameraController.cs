/*
 * Makes its camera follow a target transform in FixedUpdate. The camera sits at the target plus
 * positionOffset, looks at the target plus targetOffset, then shifts by flatOffset without
 * turning. The field of view then eases toward a value set by the camera's own speed, and the
 * position is clamped to the level borders. Init with a mediator subscribes to the player-spawned
 * event, so each spawned plane becomes the target; OnDestroy unsubscribes.
 */
using System;
using UnityEngine;
using WarWings.Levels;
using MS.Data.Entity;
using WarWings.Context;
using WarWings.Mediators;

namespace WarWings.CameraControllers
{
	public class CameraController : MonoBehaviour {
		public float minSpeedToFOV = 7.0f;
		public float maxSpeedToFOV = 30.0f;
		public float minFov = 30.0f;
		public float maxFov = 50.0f;
		public float fovSpeed = 1.0f;
		private Vector3 _prevPos = new Vector3(0,0,0);


		private GamePlayScreenMediator Mediator;
		public Vector3 positionOffset;
		public Vector3 targetOffset;
		public Vector3 flatOffset;
		public  bool useLateUpdate = false;
		
		/// <summary>
		/// Setting through this property also resets _prevPos to the target's position; writing
		/// _targetObjectTransform directly skips that.
		/// </summary>
		public Transform targetObjectTransform {
			get {
				return _targetObjectTransform;
			}
			set {
				_targetObjectTransform = value;
				if (_targetObjectTransform != null)
				{
					_prevPos = _targetObjectTransform.position;
				}
			}
		}
		
		
		private float _fov;
		private Camera cam;
		public	Transform _targetObjectTransform;
		private Transform _transform;
		
		void Awake () {
			_transform = transform;
			cam = GetComponent<Camera> ();
			_fov = cam.fieldOfView;
		}
		
		void playerSpawned(Transform planeTransform)
		{
			if (planeTransform != null) {
				targetObjectTransform = planeTransform;
			}
		}
		
		public void Init(GamePlayScreenMediator mediator)
		{
				if (mediator == null)
					throw new Exception("Mediator component was not found on mediator object");
				
				Mediator = mediator;
				
				// Without a MatchContext no subscription is made, and the target has to come from
				// setPlaneToFollow or this property.
				if (GameContext.Instance.MatchContext != null)
				{
					Mediator.Controller.PlayerSpawnedEvent.Subscribe(playerSpawned);
				}
		
		}
		
		/// <summary>
		/// Clears the mediator so OnDestroy makes no unsubscribe call.
		/// </summary>
		public void Init()
		{
			Mediator = null;
		}
		
		public void setPlaneToFollow (Transform warPlane) {
			targetObjectTransform = warPlane;
		}
		
		void OnDestroy()
		{
			if (Mediator != null)
			{
				Mediator.Controller.PlayerSpawnedEvent.Unsubscribe(playerSpawned);
			}
			
		}
		
		private void CheckBorders()
		{
			_transform.position = LevelBorders.instance.ClampCameraPosition(_transform.position);
		}

		private void UpdateFOVBySpeed()
		{
			// Speed maps linearly from [minSpeedToFOV, maxSpeedToFOV] onto [minFov, maxFov]; with
			// defaults, 18.5 units/s gives 30 + 11.5 × 20/23 = 40. The FOV then moves toward that
			// value by at most fovSpeed × fixedDeltaTime per step.
			var speed = (_transform.position - _prevPos).magnitude / Time.fixedDeltaTime;
			var fovPerSpeed = (maxFov - minFov) / (maxSpeedToFOV - minSpeedToFOV);
			var newFov = minFov + (speed - minSpeedToFOV) * fovPerSpeed;
			newFov = Mathf.Clamp(newFov, minFov, maxFov);
			var step = fovSpeed * Time.fixedDeltaTime;
			if (Mathf.Abs(newFov - _fov) > step)
			{
				if (newFov > _fov)
				{
					_fov += step;
				}
				else
				{
					_fov -= step;
				}
			}
			else
			{
				_fov = newFov;
			}
			
			cam.fieldOfView = _fov;
			_prevPos = _transform.position;
		}
		
		private void UpdateLookAt()
		{
			if (_targetObjectTransform == null)
				return;
			
			Vector3 targetPoint = _targetObjectTransform.position;
			Vector3 myPosition = targetPoint + positionOffset;
			targetPoint = targetPoint + targetOffset;
		
			_transform.position = myPosition;

			_transform.forward = targetPoint - myPosition;

			_transform.position = _transform.position + flatOffset;
		}
		
		/// <summary>
		/// Look-at sets the position first, the FOV measures the move since the previous step, and
		/// the border clamp runs last.
		/// </summary>
		void FixedUpdate () {
			
			UpdateLookAt();
			UpdateFOVBySpeed();
			CheckBorders();
		}
		
		void LateUpdate()
		{
		}
	}
}
