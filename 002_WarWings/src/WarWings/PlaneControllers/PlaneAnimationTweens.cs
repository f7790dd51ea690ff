/*
 * Gives the object an idle bobbing and rocking motion: each frame, the local height and the X-axis
 * rotation are set from sine waves of Time.time. Local x and z are kept, but y and the whole local
 * rotation are overwritten while enabled.
 */
using UnityEngine;

namespace WarWings.PlaneControllers
{
    public class PlaneAnimationTweens : MonoBehaviour
    {
        public float _swayMaxAngle = 20f;
        public float _fullSwaySpeed = 2f;

        public float _oscillateAmplitude = 2f;
        public float _fullOscillateSpeed = 2f;

        private Transform _transform;

        void Start()
        {
            _transform = gameObject.transform;
        }

        public void Init()
        {
            _transform = gameObject.transform;
        }

        void Update()
        {
            UpdateOscillate();
            UpdateSway();
        }

        private void UpdateOscillate()
        {
            // With amplitude 2 and speed 2, the height swings between -2 and 2 and repeats every π
            // seconds, about 3.14 s.
            var newHeigth = (Mathf.Sin(Time.time * _fullOscillateSpeed) * _oscillateAmplitude);
            _transform.localPosition = new Vector3(
                _transform.localPosition.x,
                newHeigth,
                _transform.localPosition.z
            );
        }

        private void UpdateSway()
        {
            var newAngle = (Mathf.Sin(Time.time * _fullSwaySpeed) * _swayMaxAngle);
            _transform.localRotation = Quaternion.Euler(newAngle, 0, 0);
        }
    }
}
