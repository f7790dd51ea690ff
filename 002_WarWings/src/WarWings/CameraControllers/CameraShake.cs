/*
 * Shakes the camera by jittering its rotation around the rotation saved when Shake is called.
 * Intensity drops by the decay each LateUpdate until it is no longer positive.
 */
using UnityEngine;

namespace WarWings.CameraControllers
{
    public class CameraShake : MonoBehaviour
    {
        private Quaternion _originRotation;
        private float _shake_decay;
        private float _shake_intensity;
        CameraController camCntr;

        private void LateUpdate()
        {
            if (_shake_intensity > 0)
            {
                SetCameraControllerToLateUpdate(false);

                // Each quaternion component moves by up to ±0.2 × intensity; intensity 1 with
                // decay 0.25 shakes for four frames (1, 0.75, 0.5, 0.25).
                transform.rotation = new Quaternion(
                    _originRotation.x + Random.Range(-_shake_intensity, _shake_intensity) * .2f,
                    _originRotation.y + Random.Range(-_shake_intensity, _shake_intensity) * .2f,
                    _originRotation.z + Random.Range(-_shake_intensity, _shake_intensity) * .2f,
                    _originRotation.w + Random.Range(-_shake_intensity, _shake_intensity) * .2f);

                _shake_intensity -= _shake_decay;
            }
            else
            {
                SetCameraControllerToLateUpdate(true);
            }
        }

        public void Shake(float shake_intensity, float shake_decay)
        {
            _originRotation = transform.rotation;
            _shake_intensity = shake_intensity;
            _shake_decay = shake_decay;
        }

        private void Start()
        {
            // Expects a CameraController on the same GameObject; LateUpdate writes its
            // useLateUpdate flag every frame.
            camCntr = GetComponent<CameraController>();
        }

        private void SetCameraControllerToLateUpdate(bool lateUpdate)
        {
            camCntr.useLateUpdate = lateUpdate;
        }
    }
}
