/*
 * Handles destruction of traffic cars on top of DamageController. A lethal hit removes the wheels,
 * burns the mesh, throws and spins the body with an explosion, and disables the car's AI and
 * controller. A pull flings the car with a flattened impulse and also disables driving. Die
 * removes this component, resets the layer, schedules removal of the car and awards citizen
 * status.
 */
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;

public class TrafficDamageController : DamageController
{
    [SerializeField] private MeshRenderer _mainMesh;
    [SerializeField] private GameObject[] _wheelTransforms;
    [SerializeField] private GameObject[] _wheelColliders;

    private CarController _carCtr;
    private CarAIControl _carAi;
    private Rigidbody _rig;

    private CarController CarCtr
    {
        get
        {
            if (!_carCtr)
            {
                _carCtr = GetComponent<CarController>();
            }

            return _carCtr;
        }
    }

    private CarAIControl CarAi
    {
        get
        {
            if (!_carAi)
            {
                _carAi = GetComponent<CarAIControl>();
            }

            return _carAi;
        }
    }

    private Rigidbody Rig
    {
        get
        {
            if (!_rig)
            {
                _rig = GetComponent<Rigidbody>();
            }

            return _rig;
        }
    }


    public override void OnLethalHit(Vector3 hitOrigin)
    {
        foreach (var wheelCollider in _wheelColliders)
        {
            wheelCollider.SetActive(false);
        }

        foreach (var wheelTransform in _wheelTransforms)
        {
            wheelTransform.SetActive(false);
        }

        _mainMesh.materials = new[] {Linker.Params.BurnedMat};
        // Example: a car 4 units east of the hit at equal height gets (1, 0.5, 0), divided by 1 +
        // 4 and multiplied by 50, giving (10, 5, 0) times ExplosionForce.
        var explosionVector = (transform.position - hitOrigin).normalized;
        explosionVector.y = 0.5f;
        // The extra factor 50 makes the throw much stronger than for NPCs; the same
        // hit-distance divisor applies.
        var explosionResult = 50 * explosionVector * Linker.Params.ExplosionForce /
                              (1 + Vector3.Distance(hitOrigin, transform.position));
        // Acceleration mode ignores mass; the same vector applied as relative torque adds spin.
        Rig.AddForce(explosionResult, ForceMode.Acceleration);
        Rig.AddRelativeTorque(explosionResult, ForceMode.Acceleration);
        Instantiate(Linker.Params.CarExplosionPrefab, transform.position + Vector3.up, Quaternion.identity);
        base.OnLethalHit(hitOrigin);
        // With the AI and controller disabled, they no longer drive the thrown body.
        CarAi.enabled = false;
        CarCtr.enabled = false;
        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlaySound(SoundManager.SoundName.CarExplosion);
        }
    }

    public override void OnPulled(Vector3 pullForce)
    {
        // Halving y before normalizing flattens the fling: a pull of (3, 4, 0) becomes (3, 2, 0),
        // which normalizes to about (0.83, 0.55, 0).
        pullForce.y *= 0.5f;
        pullForce.Normalize();
        base.OnPulled(pullForce);
        // VelocityChange ignores mass, so every car gets the same 400 units/s of speed along the
        // pull.
        Rig.AddForce(pullForce * 400, ForceMode.VelocityChange);
        Rig.AddRelativeTorque(pullForce * 250, ForceMode.VelocityChange);
        CarAi.enabled = false;
        CarCtr.enabled = false;
    }

    public override void Die()
    {
        base.Die();
        // Removing this component stops further hits and pulls from being handled on the wreck;
        // layer 0 is Default, which takes the car out of its former layer's masks.
        Destroy(this);
        Destroy(gameObject, Linker.Params.NpcDestroyAfterDeathTime);
        gameObject.layer = 0;
        PlayerData.Status += Linker.Params.CitizenStatusPoints;
        UiManager.Instance.SetStatus();
    }
}
