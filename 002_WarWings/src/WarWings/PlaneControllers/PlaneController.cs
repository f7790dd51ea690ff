/*
 * Central component of a plane that holds its parameters, health, team and player index, and
 * exposes events for other code to subscribe to. Input and network code call its dispatcher
 * methods, which forward to the movement controller or to PlaneParameters, and many of its events
 * only pass through PlaneParameters' own events. Sibling components are looked up with
 * GetComponent on every access, and most of these lookups throw when the component is absent.
 * Health changes and consumable timers drive visuals: smoke at or below 30% of max health, and a
 * speed trail or shield while a consumable is active, checked each frame in Update.
 */
using System;
using planeControllers.BotControllers;
using UnityEngine;
using MS.Data;
using MS.Data.DTO.Request.Events;
using MS.Data.Entity;
using sound;
using WarWings.Context;
using Object = UnityEngine.Object;

namespace WarWings.PlaneControllers
{
	public class PlaneController : PlaneComponent
	{
		public GameEvent<GameObject> ProjectileHitEvent = new GameEvent<GameObject>();
		public GameEvent<GameObject> BombHitEvent = new GameEvent<GameObject>();
		/// <summary>
		/// CollisionController invokes this with a player or building index, a weapon class and an
		/// amount, and it passes 0 as the amount in every call.
		/// </summary>
		public GameEvent<byte, WeaponClass, float> OnDamageEnemyEvent = new GameEvent<byte, WeaponClass, float>();
		public GameEvent<byte, WeaponClass, float> OnDamageBuildingEvent = new GameEvent<byte, WeaponClass, float>();
		public GameEvent<Position, Position, Rotation, Rotation, float, float> OnPlaneMovedEvent =
			new GameEvent<Position, Position, Rotation, Rotation, float, float>();

		public GameEvent<int, byte> OnSpawnedEvent = new GameEvent<int, byte>();

		/// <summary>
		/// These properties read PlaneParameters on each access, so touching them before
		/// PlaneParameters is assigned throws a NullReferenceException.
		/// </summary>
		public GameEvent OnShootingStartedEvent => PlaneParameters.OnShootingStartedEvent;
		public GameEvent<int, int> OnProjectileSpawnedEvent => PlaneParameters.OnProjectileSpawnedEvent;
		public GameEvent OnShootingEndedEvent => PlaneParameters.OnShootingEndedEvent;
		public GameEvent<float, int> OnReloadGunStartedEvent => PlaneParameters.OnReloadGunStartedEvent;
		public GameEvent<int> OnReloadGunEndedEvent => PlaneParameters.OnReloadGunEndedEvent;
		public GameEvent OnEmptyClipEvent => PlaneParameters.OnEmptyClipEvent;
		public GameEvent OnAbilityStartedEvent => PlaneParameters.OnAbilityStartedEvent;
		public GameEvent<float, ushort, float> OnAbilityUseEvent => PlaneParameters.OnAbilityUseEvent;
		public GameEvent OnAbilityUseEndedEvent => PlaneParameters.OnAbilityUseEndedEvent;
		public GameEvent OnAbilityEndedEvent => PlaneParameters.OnAbilityEndedEvent;
		public GameEvent<float, int> OnReloadAbilityStartedEvent => PlaneParameters.OnReloadAbilityStartedEvent;
		public GameEvent<int> OnReloadAbilityEndedEvent => PlaneParameters.OnReloadAbilityEndedEvent;
		public GameEvent OnEmptyAbilityClipEvent => PlaneParameters.OnEmptyAbilityClipEvent;

		public GameEvent<ConsumableType> OnConsumableActivatedEvent = new GameEvent<ConsumableType>();

		public bool AreBoostersEnabled = false;
		/// <summary>
		/// This is the configured PlaneParameters.Health, while CurrentHealth tracks the remaining
		/// value separately.
		/// </summary>
		public float MaxHealth
		{
			get
			{
				if (PlaneParameters == null)
					throw new Exception("Can not get health - plane controller is not initialized");
				return PlaneParameters.Health;
			}
		}

		public GameEvent OnStallingActivatedEvent = new GameEvent();
		public GameEvent OnStallingDeactivatedEvent = new GameEvent();

		public Team Team;
		public bool IsReflection = false;
		public bool IsBot = false;
		public bool IsMine;
		public float CurrentHealth;

		public Consumable ActiveConsumable;

		/// <summary>
		/// Wall-clock start of ActiveConsumable, where null means no timer runs.
		/// CheckAndDeactivateConsumable tests this field, not ActiveConsumable.
		/// </summary>
		public DateTime? ConsumableStartedOn;

		public bool PlaneIsStalling() => MovementController.PlaneIsStalling;
		
		public PlayerPlane PlaneParameters;
		public byte PlayerUniqueIndex;
		public bool IsAbilityActive => PlaneParameters.IsAbilityActive;
		public AbilityType AbilityType => PlaneParameters.AbilityType;

		/// <summary>
		/// While a PHANTOM ability is active, six weapon classes (Rocket, MachineGun, AeroGrenades,
		/// Ram, AeroMine, Laser) pass through. Any other class, such as RamSelfFoe, counts as a
		/// hit, and so does every class when no PHANTOM ability is active.
		/// </summary>
		public bool IsHit(WeaponClass weaponClass)
		{
			if (IsAbilityActive && AbilityType == AbilityType.PHANTOM)
			{
				if (weaponClass == WeaponClass.Rocket ||
				    weaponClass == WeaponClass.MachineGun ||
				    weaponClass == WeaponClass.AeroGrenades ||
				    weaponClass == WeaponClass.Ram ||
				    weaponClass == WeaponClass.AeroMine ||
				    weaponClass == WeaponClass.Laser)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// True only for a plane that is neither a reflection nor a bot, and AdditionalInit uses it
		/// to decide when the trail starts.
		/// </summary>
		public bool IsPlayer => !IsReflection && !IsBot;

		[HideInInspector]
		public GameObject NameTextPointer;
		[HideInInspector]
		public PlayerLabel PlayerLabel;
		[HideInInspector]
		public MarkerController Marker;
		public NewPlaneSoundController PlaneSoundController;
		public NewFlashController FlashController;
		public TrailRenderer SpeedTrailRenderer;
		private NewGunController _newGunController;

		public void ProjectileHit(GameObject gameObject) {
			ProjectileHitEvent.Invoke(gameObject);
		}

		public void BombHit(GameObject gameObject) {
			BombHitEvent.Invoke(gameObject);
		}
		#region EventDispatchers			

		public void SubscribeToFireButton()
		{
		}

		public void SteerPlane(Vector3 steeringWheelOffset, float power)
		{
			MovementController.DoSteering(steeringWheelOffset, power);
		}

		public void SetPlanePosition(Vector3 position)
		{
			MovementController.SetPosition(position);
		}

		public void SetPlaneRotation(Quaternion rotation)
		{
			MovementController.SetRotation(rotation);
		}

		public void SetPlaneDirectionAngleAndVelocity(float directionAngle, float velocity)
		{
			MovementController.SetDirectionAngleAndSpeed(directionAngle, velocity);
		}

		public Vector3 GetPlanePosition()
		{
			return MovementController.gameObject.transform.position;
		}

		public void ActivateStalling()
		{
			// Stalling does not start while an ability is active, and StartAbility does not start
			// an ability while stalling, so neither begins while the other is on.
			if (!PlaneParameters.IsAbilityActive)
				MovementController.ActivateStalling();
		}

		public void DeactivateStalling()
		{
			MovementController.DeactivateStalling();
		}

		public void StartFire()
		{
			PlaneParameters.StartFire();
		}

		public void StopFire()
		{
			// The guard keeps PlaneParameters.StopFire from running when nothing is firing, and
			// StopAbility guards IsAbilityFiring the same way.
			if (!PlaneParameters.IsFiring) return;
			PlaneParameters.StopFire();
		}

		public void UseAbility()
		{
			PlaneParameters.UseAbility();
		}

		public void StartAbility()
		{
			if(!PlaneIsStalling())
				PlaneParameters.StartAbility();
		}

		public void StopAbility()
		{
			if (!PlaneParameters.IsAbilityFiring) return;
			PlaneParameters.StopAbility();
		}
		#endregion		

		#region Components
		public PlaneMovementController MovementController
		{
			get
			{
				// The balloon model gets BalloonMovementController, and every other model gets
				// PlaneMovementController. The result is not cached, so each call does a fresh
				// lookup.
				PlaneMovementController movementController = PlaneParameters.ModelId == HardcodeHelper.BaloonModelId
					? gameObject.GetComponent<BalloonMovementController>()
					: gameObject.GetComponent<PlaneMovementController>();
				if (movementController == null)
					throw new Exception("PlaneMovementController is not set");
				return movementController;
			}
		}

		public CollisionController CollisionController
		{
			get
			{
				var collisionController = this.GetComponent<CollisionController>();
				if (collisionController == null)
					throw new Exception("CollisionController is not set");
				return collisionController;
			}

		}

		public NewGunController NewGunController
		{
			get => _newGunController;
			set
			{
				// The value is stored before the checks, so a missing sound or flash controller
				// still leaves the gun controller set when the exception is thrown.
				_newGunController = value;
				if (PlaneSoundController == null)
					throw new Exception("SoundController is not set");
				if (FlashController == null)
					throw new Exception("FlashController is not set");
			}

		}


		public NetworkSender NetworkSender
		{
			get { return gameObject.GetComponent<NetworkSender>(); }
		}

		public BotController BotController
		{
			get
			{
				var botController = gameObject.GetComponent<BotController>();

				if (botController == null)
					throw new Exception("BotController is not set");

				return botController;
			}

		}

		public TrailController TrailController
		{
			get
			{
				var trailController = this.GetComponent<TrailController>();
				if (trailController == null)
					throw new Exception("TrailController is not set");
				return trailController;
			}
		}

		public ShieldController ShieldController
		{
			get
			{
				var shieldController = this.GetComponent<ShieldController>();
				if (shieldController == null)
					throw new Exception("ShieldController is not set");
				return shieldController;
			}
		}

		/// <summary>
		/// Unlike most lookups here, this one and NetworkSender return null instead of throwing
		/// when the component is absent.
		/// </summary>
		public WeaponTransforms WeaponTransforms => gameObject.GetComponent<WeaponTransforms>();

		public void EnableFlightAnimation()
		{
			var flightAnimationController = this.GetComponent<PlaneAnimationTweens>();
			if (flightAnimationController == null)
				throw new Exception("PlaneAnimationTweens is not set");
			flightAnimationController.enabled = true;
		}

		public void DisableFlightAnimation()
		{
			var flightAnimationController = this.GetComponent<PlaneAnimationTweens>();
			if (flightAnimationController == null)
				throw new Exception("PlaneAnimationTweens is not set");
			flightAnimationController.enabled = false;
		}
		#endregion

		#region MonoBehaviours

		public void InitParameters()
		{
			// Transform.Find with a plain name searches direct children only, and NameTextPointer
			// stays unset until this runs.
			var nameTextPointer = transform.Find("NameTextPointer");
			if (nameTextPointer == null)
				throw new Exception("NameTextPointer was not found");
			NameTextPointer = nameTextPointer.gameObject;
		}

		void CheckAndControlSmokde() {
			// Smoke turns on at 30% or below. For example, with Health 1000, CurrentHealth 300
			// turns smoke on and 301 turns it off.
			if (CurrentHealth <= PlaneParameters.Health * 0.30) {
				TrailController.EnableSmoke();
			}
			else {
				TrailController.DisableSmoke();
			}
		}

		/// <summary>
		/// This local-player variant updates the HUD health bar under the player's nickname, while
		/// SetHealth updates the floating PlayerLabel instead. In both, health clamps at 0, so 50
		/// health minus 80 damage gives 0, not -30.
		/// </summary>
		public void SetPlayerHealth(ushort damage)
		{
			CurrentHealth -= damage;
			if (CurrentHealth < 0)
				CurrentHealth = 0;

			Mediator.PlayerHealthBar.UpdateValues(GameContext.Instance.Player.NickName, CurrentHealth, MaxHealth);
			CheckAndControlSmokde();
		}

		public void SetHealth(ushort damage)
		{
			CurrentHealth -= damage;
			
			if (CurrentHealth < 0)
				CurrentHealth = 0;

			if (PlayerLabel != null)
				PlayerLabel.SetHealth(CurrentHealth);
			
			CheckAndControlSmokde();
		}

		protected override void AdditionalInit()
		{
			// The trail of a plane with IsPlayer set appears at once, and bots and reflections
			// wait 0.5 s.
			if(IsPlayer)
				TrailController.EnableNormalTrail();
			else
				StartCoroutine(DelayTrails());
		}

		private System.Collections.IEnumerator DelayTrails()
		{
			yield return new WaitForSeconds(0.5f);
			TrailController.EnableNormalTrail();
		}

		void Start() {
		}

		void OnDestroy()
		{
			// The PlayerLabel and Marker GameObjects are destroyed explicitly along with the
			// plane, and PlaneParameters.OnDestroy runs last.
			TrailController.DisableNormalTrail();

			if (PlayerLabel != null)
				Object.Destroy(PlayerLabel.gameObject);

			if (Marker != null)
				Object.Destroy(Marker.gameObject);
			
			PlaneParameters.OnDestroy();
		}

		/// <summary>
		/// Replaces any active consumable, whose shield or speed trail goes with it, and restarts the
		/// timer on the wall clock. Damage shows the speed trail as well as Speed.
		/// </summary>
		public void ActivateConsumbale(Consumable consumable)
		{
			if (ActiveConsumable != null)
			{
				if(ActiveConsumable.Type == ConsumableType.Speed||
				   ActiveConsumable.Type == ConsumableType.Damage)
					TrailController.EnableNormalTrail();
				if (ActiveConsumable.Type == ConsumableType.Shield)
					ShieldController.DisableShield();
			}
			ActiveConsumable = consumable;
			// DateTime.Now is wall-clock time, so the duration does not follow Time.timeScale.
			ConsumableStartedOn = DateTime.Now;
			if(ActiveConsumable.Type == ConsumableType.Speed||
			   ActiveConsumable.Type == ConsumableType.Damage)
				TrailController.EnableSpeedTrail();
			if (ActiveConsumable.Type == ConsumableType.Shield)
				ShieldController.EnableShield();
		}

		void CheckAndDeactivateConsumable()
		{
			if (ConsumableStartedOn == null)
				return;
			
			// The consumable expires once the current time passes the start plus ActiveTime
			// milliseconds. For example, a start at t with ActiveTime 5000 ends on the first
			// Update later than t + 5 s.
			if ((DateTime.Now - ConsumableStartedOn.Value.AddMilliseconds(ActiveConsumable.ActiveTime)).TotalMilliseconds > 0)
			{
				if(ActiveConsumable.Type == ConsumableType.Speed||
				   ActiveConsumable.Type == ConsumableType.Damage)
					TrailController.EnableNormalTrail();
				if (ActiveConsumable.Type == ConsumableType.Shield)
					ShieldController.DisableShield();
				// Clearing both fields stops further checks until the next ActivateConsumbale.
				ActiveConsumable = null;
				ConsumableStartedOn = null;
				if(PlayerLabel != null)
					PlayerLabel.DisableConsumable();
			}
		}

		void Update()
		{
			// The label is re-sent the active type every frame, and the expiry check runs after,
			// so DisableConsumable follows the last SetActiveConsumable.
			if (PlayerLabel != null)
			{
				if(ActiveConsumable != null)
					PlayerLabel.SetActiveConsumable(ActiveConsumable.Type);
			}
			
			CheckAndDeactivateConsumable();
		}
		#endregion
	}
}
