/*
 * Coroutine helpers that steer a PlaneController by writing targets into its MovementController.
 * They then wait, either for a fixed time or until a distance or angle condition holds. Movement
 * and aiming poll every 0.1 seconds and recompute the direction from the given transform each
 * time. A separate search picks the closest plane by squared distance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WarWings.PlaneControllers;

namespace planeControllers.BotControllers
{
    public class AiLegacy
    {
        private IEnumerator RotateToAngle(PlaneController planeController, float targetAngle)
        {
            planeController.MovementController.targetDirectionAngle = targetAngle;
            // Waits for the time the turn should take. For example, a targetDirectionDelta of 90
            // with a RotationSpeed of 45 gives a 2-second wait.
            float delay = planeController.MovementController.targetDirectionDelta / planeController.PlaneParameters.RotationSpeed;

            yield return new WaitForSeconds(delay);
        }

        private IEnumerator MoveToPoint(PlaneController planeController, Vector3 point, float radius, Transform transform)
        {
            var period = new WaitForSeconds(0.1f);
            // Comparing squared lengths avoids a square root. For example, a radius of 5 is
            // checked against a squared distance of 25.
            var r2 = radius * radius;
            while (true)
            {
                var delta = point - transform.position;
                // The direction is written before the arrival test, so the plane gets a final
                // heading update even on the tick where it arrives.
                planeController.MovementController.targetDirection = delta;
                if (delta.sqrMagnitude <= r2)
                {
                    break;
                }

                yield return period;
            }

        }

        private IEnumerator AimToPoint(PlaneController planeController, Vector3 point, float coneAngle, Transform transform)
        {
            var period = new WaitForSeconds(0.1f);
            while (true)
            {
                planeController.MovementController.targetDirection = point - transform.position;
                // Using the absolute value means a deviation on either side counts. With a
                // coneAngle of 10, both -8 and 8 end the loop.
                if (Mathf.Abs(planeController.MovementController.targetDirectionDelta) <= coneAngle)
                {
                    break;
                }

                yield return period;
            }
        }

        private GameObject GetNearestEnemyPlaneFromCollection(IEnumerable<GameObject> planes, Transform transform)
        {
            GameObject nearestPlane = null;
            // This start value sets a limit: planes farther than about 3162 units (the square root
            // of 9999999) are never chosen. An empty collection returns null.
            float nearestSqrDistance = 9999999f;
            foreach (GameObject plane in planes)
            {
                float sqrDistance = (transform.position - plane.transform.position).sqrMagnitude;
                if (sqrDistance < nearestSqrDistance)
                {
                    nearestPlane = plane;
                    nearestSqrDistance = sqrDistance;
                }
            }
            return nearestPlane;
        }
    }
}
