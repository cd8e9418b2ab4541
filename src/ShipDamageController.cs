/*
 * Runs the ship's death sequence on top of DamageController. A lethal hit lights the fire effect,
 * shuts off the engine effects, stops the ShipActor, enables gravity and picks a random downward
 * drift, which FixedUpdate applies each physics step. The first collision after death blows the
 * ship up once, swaps in the burned material and schedules destruction.
 */
using UnityEngine;

public class ShipDamageController : DamageController
{
    [SerializeField] private GameObject _fireEffect;
    [SerializeField] private GameObject[] _engineEffects;
    [SerializeField] private MeshRenderer[] _shipMeshes;

    private ShipMoveController _shipMove;
    private ShipActor _actor;
    private Rigidbody _rig;
    private Vector3 _fallRandomVector;
    /// <summary>
    /// Set on the first collision after death; it stops further drift and repeated explosions.
    /// </summary>
    private bool _isBlown;

    private ShipMoveController ShipMove
    {
        get
        {
            if (!_shipMove)
            {
                _shipMove = GetComponent<ShipMoveController>();
            }

            return _shipMove;
        }
    }

    private ShipActor ShipActr
    {
        get
        {
            if (!_actor)
            {
                _actor = GetComponent<ShipActor>();
            }

            return _actor;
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
        base.OnLethalHit(hitOrigin);
        _fireEffect.SetActive(true);
        foreach (var engine in _engineEffects)
        {
            engine.SetActive(false);
        }

        _fallRandomVector = Random.onUnitSphere;
        // Random.onUnitSphere gives the horizontal spread, and y is replaced with a value between
        // -0.5 and -1 so the drift always points down.
        _fallRandomVector.y = -Random.Range(0.5f, 1f);
        ShipActr.Stop();
        Rig.useGravity = true;
        EventsManager.LogEvent("ShipGetShot");
    }

    private void FixedUpdate()
    {
        if (!IsDead || _isBlown) return;
        // For example, at fixedDeltaTime 0.02 the drift force is 8 times _fallRandomVector each
        // step.
        ShipMove.Move(_fallRandomVector * Time.fixedDeltaTime * 400, false);
    }

    private void OnCollisionEnter(Collision coll)
    {
        // Collisions while the ship is alive are ignored.
        if (!IsDead || _isBlown) return;
        _isBlown = true;
        Instantiate(Linker.Params.CarExplosionPrefab, transform.position, Quaternion.identity);
        foreach (var mesh in _shipMeshes)
        {
            // The new array replaces all material slots with the single burned material.
            mesh.materials = new[] {Linker.Params.BurnedMat};
        }

        Destroy(gameObject, Linker.Params.NpcDestroyAfterDeathTime);
    }
}
