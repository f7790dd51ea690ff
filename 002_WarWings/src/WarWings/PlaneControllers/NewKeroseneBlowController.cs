/*
 * Drops a kerosene canister from the pool at BombTransform, using that transform's rotation, each
 * time the ability activates. The StartAnimation, EndAnimation, AdditionalInit and Update
 * overrides only forward to the base class, so queueing and timing stay as NewAbilityController
 * defines them. Unlike the projectile controllers, it sets no team layer on the canister.
 */
using WarWings.Weapons;
using UnityEngine;

namespace WarWings.PlaneControllers
{
    public class NewKeroseneBlowController : NewAbilityController
    {
        public Transform BombTransform;
        protected override void ActivateParticularAbility()
        {
            NewKeroseneCanisterController keroseneController = PoolManager.Get("KeroseneCanister", BombTransform.position).gameObject.GetComponent<NewKeroseneCanisterController>();
            keroseneController.InitialRotation = BombTransform.rotation;
            keroseneController.Init(Mediator, PlaneController);
        }

        protected override void StartAnimation()
        {
            base.StartAnimation();
        }

        protected override void EndAnimation()
        {
            base.EndAnimation();
        }

        protected override void AdditionalInit()
        {
            base.AdditionalInit();
        }

        protected override void Update()
        {
            base.Update();
        }
    }
}
