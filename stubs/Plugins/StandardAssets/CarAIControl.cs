// Stand-in for Unity Standard Assets' CarAIControl (Vehicles/Car): written from its callers in src/.
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    /// <summary>
    /// Drives its CarController toward a target: steers toward it on the ground plane, slows in
    /// sharp turns, and stops within StopDistance of it. A null (or destroyed) target stops the car.
    /// </summary>
    [RequireComponent(typeof(CarController))]
    public class CarAIControl : MonoBehaviour
    {
        /// <summary>Flat distance to the target at which the car stops.</summary>
        public float StopDistance = 1f;
        /// <summary>Heading error, in degrees, that gives full steering.</summary>
        public float FullSteerAngle = 30f;

        private Transform _target;
        private CarController _car;

        public Transform Target { get { return _target; } }

        private CarController Car
        {
            get
            {
                if (!_car) _car = GetComponent<CarController>();
                return _car;
            }
        }

        public void SetTarget(Transform target)
        {
            _target = target;
        }

        private void FixedUpdate()
        {
            if (_target == null)
            {
                Car.Move(0f, 0f);
                return;
            }

            var toTarget = _target.position - transform.position;
            toTarget.y = 0f;
            if (toTarget.magnitude <= StopDistance)
            {
                Car.Move(0f, 0f);
                return;
            }

            var forward = transform.forward;
            forward.y = 0f;
            // Positive when the target is to the right (Unity is left-handed, y up).
            float angle = Vector3.Angle(forward, toTarget);
            if (Vector3.Cross(forward, toTarget).y < 0f) angle = -angle;

            float steering = Mathf.Clamp(angle / FullSteerAngle, -1f, 1f);
            float accel = Mathf.Clamp(Mathf.Cos(angle * Mathf.Deg2Rad), 0.1f, 1f);
            Car.Move(steering, accel);
        }

        private void OnDisable()
        {
            if (_car) _car.Move(0f, 0f);
        }
    }
}
