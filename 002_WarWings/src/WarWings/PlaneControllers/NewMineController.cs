using WarWings.Weapons;
using UnityEngine;

namespace WarWings.PlaneControllers
{
    /// <summary>
    /// Drops a mine from the pool at BombTransform each time the ability activates. The mine's
    /// rotation is always a fixed -90 degrees about Y, whatever the plane's heading or roll. The
    /// remaining overrides only forward to NewAbilityController, and no team layer is set on the
    /// mine.
    /// </summary>
    public class NewMineController : NewAbilityController
    {
        public Transform BombTransform;
        protected override void ActivateParticularAbility()
        {
            NewMineProjectileController mineController = PoolManager.Get("Mine", BombTransform.position).gameObject.GetComponent<NewMineProjectileController>();
            // The fixed Euler(0, -90, 0) does not follow BombTransform.rotation, unlike the
            // canister and bomb controllers.
            mineController.InitialRotation = Quaternion.Euler(0, -90, 0);
            mineController.Init(Mediator, PlaneController);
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
