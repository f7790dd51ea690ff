/*
 * Turns ability-use notifications into timed effects that start and end from Update. The
 * three-argument ActivateAbility only queues the use's duration under a lock. Each Update drains
 * that queue, runs the activation steps for every entry and starts a coroutine that ends the
 * effect after that entry's duration. Activation reapplies movement parameters, then runs
 * StartAnimation and then ActivateParticularAbility. Deactivation runs both EndAnimation overloads
 * and then reapplies movement parameters, so subclasses only override these hooks.
 */
using MS.Data.Entity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WarWings.PlaneControllers
{
    public class NewAbilityController : PlaneComponent
    {
        /// <summary>
        /// Guards shotQueue, which ActivateAbility(float, ushort, float) fills and Update drains,
        /// so an enqueue can never interleave with a drain.
        /// </summary>
        object _shotsSync = new object();
        Queue shotQueue = new Queue();

        public ushort CurrentClipSize { get { return PlaneController.PlaneParameters.CurrentAbilityClipSize; } }

        protected virtual void ActivateParticularAbility() { }

        /// <summary>
        /// Only the duration is stored, and currentUse and maxUses are ignored; the effect itself
        /// starts on the next Update rather than inside this call.
        /// </summary>
        void ActivateAbility(float duration, ushort currentUse, float maxUses)
        {
            lock (_shotsSync)
            {
                shotQueue.Enqueue(duration);
            }
        }

        void ActivateAbility()
        {
            // Reapplying movement parameters first resets rotation speeds and sets the plane's
            // speed to the midpoint of its min and max speed before the effect starts.
            PlaneController.MovementController.ApplyParams();
            StartAnimation();
            ActivateParticularAbility();
        }
        IEnumerator DeactivateAbility(float duration)
        {
            // WaitForSeconds counts scaled game time, so pausing or slowing time stretches the
            // effect.
            yield return new WaitForSeconds(duration);
            EndAnimation();
            EndAnimation(duration);

            // Reapplying movement parameters again after the effect ends returns speed to the
            // min/max midpoint.
            PlaneController.MovementController.ApplyParams();
        }

        protected virtual void StartAnimation()
        {

        }
        protected virtual void EndAnimation()
        {

        }

        protected virtual void EndAnimation(float duration)
        {

        }

        protected override void AdditionalInit()
        {
            PlaneController.OnAbilityUseEvent.Subscribe(ActivateAbility);
        }
        protected virtual void Update()
        {
            lock (_shotsSync)
            {
                // Every pending use is handled in the same frame, each with its own deactivation
                // coroutine, so two uses queued together run overlapping effects.
                while (shotQueue.Count > 0)
                {
                    float duration = (float)shotQueue.Dequeue();
                    ActivateAbility();
                    StartCoroutine(DeactivateAbility(duration));

                }
            }
        }
        protected void OnDestroy()
        {
            // Removes the handler so the event no longer calls into this destroyed component.
            PlaneController.OnAbilityUseEvent.Unsubscribe(ActivateAbility);

        }

    }
}
