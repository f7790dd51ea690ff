using System;
using UnityEngine;
using WarWings.Mediators;

namespace WarWings.Controllers
{

    /// <summary>
    /// This is the base for every controller class.
    /// It looks up its mediator, forces the mediator to awake and then calls the overridden abstract
    /// AdditionalAwake method for the necessary initialization.
    /// </summary>
    public abstract class ControllerBase<T> : MonoBehaviour where T : MediatorBase
    {
        public GameObject MediatorGameObject;

        protected abstract void AdditionalAwake();

        protected T Mediator { get; set; }

        /// <summary>
        /// Throws if the inspector reference or the mediator component is missing.
        /// </summary>
        public void Awake()
        {
            if (MediatorGameObject == null)
            {
                throw new Exception("Mediator object was not initialized properly in controller");
            }
            Mediator = MediatorGameObject.GetComponent<T>();
            if (Mediator == null)
            {
                throw new Exception("Mediator Component Is Missing");
            }
            // The mediator is woken first so AdditionalAwake can use its fields whatever order
            // Unity awakes the objects in.
            Mediator.ForceAwake();
            AdditionalAwake();
        }

    }
}
