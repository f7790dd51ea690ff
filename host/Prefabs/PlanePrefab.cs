// Part of the start: the plane prefab (Resources "planes/<ModelId>/planePrefab") in place of the modelled planes.
using UnityEngine;
using WarWings.Host.Scenes;

namespace WarWings.Host.Prefabs
{
    /// <summary>
    /// The parts PlaneFactory and the plane's controllers look for: the setup controller, the
    /// animated part with its burning effect, the gun flash and the label anchor. PlaneFactory adds
    /// the controllers. The plane is tagged "plane" with a trigger box for contacts; the gun and
    /// the bomb dropper face along the plane's local x, its heading, the dropper below the box so
    /// that a bomb leaves it.
    /// </summary>
    public static class PlanePrefab
    {
        public static Object Build()
        {
            var setup = SceneParts.Make<PlaneSetupController>("planePrefab");
            setup.AnimatedPart = SceneParts.Make("AnimatedPart", setup.transform);
            SceneParts.Make("BurningFX", setup.AnimatedPart.transform);
            setup.FlashGameObject = SceneParts.Make("Flash", setup.transform, typeof(ParticleSystem));
            SceneParts.Make("NameTextPointer", setup.transform);
            setup.gameObject.tag = "plane";
            var box = setup.gameObject.AddComponent<BoxCollider>();
            box.size = new Vector3(3, 1, 3);
            box.isTrigger = true;
            setup.Gun = SceneParts.Make("Gun", setup.transform);
            setup.Gun.transform.localPosition = new Vector3(1.5f, 0, 0);
            setup.Gun.transform.localRotation = Quaternion.Euler(0, 90, 0);
            setup.BombDropper = SceneParts.Make("BombDropper", setup.transform);
            setup.BombDropper.transform.localPosition = new Vector3(0, -2, 0);
            setup.BombDropper.transform.localRotation = Quaternion.Euler(0, 90, 0);
            return setup.gameObject;
        }
    }
}
