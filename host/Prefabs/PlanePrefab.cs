// Part of the start: the plane prefab (Resources "planes/<ModelId>/planePrefab") in place of the modelled planes.
using UnityEngine;
using WarWings.Host.Scenes;

namespace WarWings.Host.Prefabs
{
    /// <summary>
    /// The parts PlaneFactory and the plane's controllers look for: the setup controller, the
    /// animated part with its burning effect, the gun flash and the label anchor. PlaneFactory adds
    /// the controllers.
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
            return setup.gameObject;
        }
    }
}
