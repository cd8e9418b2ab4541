// Stand-in for Unity Standard Assets' CarController (Vehicles/Car): written from its callers in src/.
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    /// <summary>
    /// A plain car body: Move(steering, accel) sets the inputs, and each FixedUpdate the car turns
    /// about its up axis by steering * TurnSpeed degrees a second and drives forward at
    /// accel * MaxSpeed units a second (through its Rigidbody's MovePosition when it has one).
    /// No wheels, no grip. Disabling the component stops the driving.
    /// </summary>
    public class CarController : MonoBehaviour
    {
        public float MaxSpeed = 10f;
        /// <summary>Degrees a second at full steering.</summary>
        public float TurnSpeed = 90f;

        private float _steering;
        private float _accel;
        private Rigidbody _rigidbody;

        /// <summary>Last steering input, -1 (left) .. 1 (right).</summary>
        public float CurrentSteering { get { return _steering; } }

        /// <summary>Speed the car is driving at, units a second.</summary>
        public float CurrentSpeed { get { return _accel * MaxSpeed; } }

        /// <summary>
        /// steering -1..1 (right is positive), accel 0..1 (0 stops the car).
        /// </summary>
        public void Move(float steering, float accel)
        {
            _steering = Mathf.Clamp(steering, -1f, 1f);
            _accel = Mathf.Clamp(accel, 0f, 1f);
        }

        private void FixedUpdate()
        {
            float dt = Time.deltaTime;
            if (_steering != 0f)
            {
                transform.rotation = Quaternion.AngleAxis(_steering * TurnSpeed * dt, Vector3.up) * transform.rotation;
            }

            if (_accel <= 0f) return;
            var forward = transform.forward;
            forward.y = 0f;
            var next = transform.position + forward.normalized * CurrentSpeed * dt;
            // Looked up here, so a Rigidbody added after the car still carries it.
            if (!_rigidbody) _rigidbody = GetComponent<Rigidbody>();
            if (_rigidbody != null)
            {
                _rigidbody.MovePosition(next);
            }
            else
            {
                transform.position = next;
            }
        }

        private void OnDisable()
        {
            _steering = 0f;
            _accel = 0f;
        }
    }
}
