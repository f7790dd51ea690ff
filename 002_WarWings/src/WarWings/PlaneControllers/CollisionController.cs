/*
 * Detects trigger contacts between this plane and other planes, hangars and terminator objects,
 * and turns them into damage reports through the owning PlaneController's OnDamageEnemyEvent. Each
 * report also spawns a pooled collision effect at the plane's position. AdditionalInit starts a
 * coroutine that arms detection, and OnTriggerEnter drops contacts until it has run. An armed
 * contact must also pass a bounds check before it is dispatched by the other object's tag. After a
 * handled case, or for any other tag, CollisionEvent is raised with the other object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MS.Data;
using MS.Data.DTO.Request.Events;
using MS.Data.Entity;
using WarWings.Extensions;
using WarWings.Weapons;

namespace WarWings.PlaneControllers {
	public class CollisionController : PlaneComponent
    {
        /// <summary>
        /// Raised with the other GameObject after a contact passes the bounds check, unless the
        /// plane case returns early.
        /// </summary>
        public GameEvent<GameObject> CollisionEvent = new GameEvent<GameObject>();
        /// <summary>
        /// Starts false, and only the EnableCollisions coroutine sets it to true.
        /// </summary>
        private bool _collisionDetectEnabled;
        private System.Random rand;

        protected override void AdditionalInit() {
	        rand = new System.Random();
            StartCoroutine(EnableCollisions());
        }

        void OnTriggerEnter(Collider collision) {
            // Contacts in the first 0.3 s after the spawn are ignored.
            if (!_collisionDetectEnabled)
                return;
            ProcessBoxCollider(collision);
        }

		private IEnumerator EnableCollisions() {
            yield return new WaitForSeconds(0.3f);
            _collisionDetectEnabled = true;
        }

        void ProcessBoxCollider(Collider collision) {
            // The contact is checked again with axis-aligned bounds, using the first Collider on
            // each object, and a pair whose boxes do not overlap is dropped without any event.
            var otherBounds = collision.gameObject.GetComponent<Collider>().bounds;

            if (!otherBounds.Intersects(gameObject.GetComponent<Collider>().bounds))
                return;

            bool abilityActive = PlaneController.PlaneParameters.IsAbilityActive;

            switch (collision.gameObject.tag) {
                case "plane":
	                // A plane contact only counts while this plane's Ram ability is active, and
	                // any other plane contact returns here, which also skips CollisionEvent.
	                if (abilityActive && PlaneController.PlaneParameters.AbilityParameters.AbilityType == AbilityType.Ram) {
		                var targetPlayerIndex = collision.gameObject.GetComponentInChildren<PlaneController>().PlayerUniqueIndex;
		                var targetPlane = collision.gameObject.GetPlaneController();
		                if (targetPlane == null)
			                return;
		                // A target that IsHit rejects for Ram (its PHANTOM ability is active) ends
		                // processing with no event. A target with this plane's own
		                // PlayerUniqueIndex breaks instead, so no damage is sent but
		                // CollisionEvent still fires.
		                if (!targetPlane.IsHit(WeaponClass.Ram))
			                return;
		                if (targetPlayerIndex == PlaneController.PlayerUniqueIndex)
			                break;
		                // The target is reported for Ram damage, and this plane for RamSelfFoe.
		                // Both calls pass 0 as the amount.
		                PlaneController.OnDamageEnemyEvent.Invoke(targetPlayerIndex, WeaponClass.Ram, 0);
	                    PlaneController.OnDamageEnemyEvent.Invoke(PlaneController.PlayerUniqueIndex, WeaponClass.RamSelfFoe, 0);
	                    // The effect is turned 180 degrees about the plane's forward axis, while
	                    // the hangar and terminator cases use the Get overload that takes no
	                    // rotation.
	                    var rotation = Quaternion.AngleAxis(-180, transform.forward);
	                    PoolManager.Get(Mediator.ResourceController.CollisionPoolName, gameObject.transform.position, rotation, true);
	                    break;
	                    
	                }
                    return;
                case "hangar":
                    // The hangar's BuildingUniqueIndex goes through the enemy damage event, and
                    // the plane takes RamSelfBuilding itself.
                    var hangarIndex = collision.gameObject.GetComponent<BuildingsControllers.HangarController>().BuildingUniqueIndex;
                    PlaneController.OnDamageEnemyEvent.Invoke(hangarIndex, WeaponClass.Ram, 0);
					PlaneController.OnDamageEnemyEvent.Invoke(PlaneController.PlayerUniqueIndex, WeaponClass.RamSelfBuilding, 0);
                    PoolManager.Get(Mediator.ResourceController.CollisionPoolName, gameObject.transform.position, true);
                    break;
                case "terminator":
					// A terminator contact reports only this plane, under the Terminator weapon
					// class.
					PlaneController.OnDamageEnemyEvent.Invoke(PlaneController.PlayerUniqueIndex, WeaponClass.Terminator, 0);
					PoolManager.Get(Mediator.ResourceController.CollisionPoolName, gameObject.transform.position, true);
					break;
            }
			// Reached after every break and for tags outside the three cases.
			CollisionEvent.Invoke(collision.gameObject);
        }
    }
}
