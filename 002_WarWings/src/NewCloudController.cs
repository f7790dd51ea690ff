/*
 * When the ability fires, takes a cloud from the pool at the plane's current position, scales it
 * evenly to the plane's AbilityRange and passes the mediator and owning plane to its
 * CloudController.
 */
using UnityEngine;
using WarWings.PlaneControllers;
using WarWings.Weapons;

public class NewCloudController : NewAbilityController
{
    protected override void ActivateParticularAbility()
    {
        var cloud =
            PoolManager.Get(Mediator.ResourceController.CloudAbilityPoolName,
                new Vector3(gameObject.transform.position.x, gameObject.transform.position.y,
                    gameObject.transform.position.z));
        cloud.transform.localScale = new Vector3(PlaneController.PlaneParameters.AbilityRange,
            PlaneController.PlaneParameters.AbilityRange, PlaneController.PlaneParameters.AbilityRange);

        cloud.GetComponent<CloudController>().Init(Mediator, PlaneController);
    }
}
