/*
 * Steers an enemy toward a target each frame through a NavMeshAgent until the player hits it. On
 * that hit it stops, is blasted away from the target, swaps its first material and is destroyed
 * after a delay. Test2FightController supplies its settings through Init and drops it from its
 * list on death.
 */
using UnityEngine;
using UnityEngine.AI;

public class Test2Enemy : MonoBehaviour
{
    private NavMeshAgent _navAgent;
    private Rigidbody _rig;
    private MeshRenderer _mesh;

    private Transform _target;
    private float _explosionForce;
    private float _explosionRadius;
    private float _destroyDelay;
    private Material _deadMaterial;

    private bool _isDead;

    /// <summary>
    /// Looks up the agent on first use and caches it; the Rigidbody and MeshRenderer getters below
    /// work the same way.
    /// </summary>
    private NavMeshAgent NavAgent
    {
        get
        {
            if (!_navAgent)
            {
                _navAgent = GetComponent<NavMeshAgent>();
            }

            return _navAgent;
        }
    }

    private Rigidbody RigBody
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

    private MeshRenderer Mesh
    {
        get
        {
            if (!_mesh)
            {
                _mesh = GetComponent<MeshRenderer>();
            }

            return _mesh;
        }
    }

    /// <summary>
    /// This must run before the first Update, because Update reads _target.position.
    /// </summary>
    public void Init(Transform target, float expForce, float expRadius, float destroyDelay, Material deadMat)
    {
        _target = target;
        _explosionForce = expForce;
        _explosionRadius = expRadius;
        _destroyDelay = destroyDelay;
        _deadMaterial = deadMat;
    }

    private void Update()
    {
        if (_isDead) { return; }

        NavAgent.SetDestination(_target.position);
    }

    public void OnPlayerHit()
    {
        _isDead = true;
        NavAgent.isStopped = true;
        // The blast is centered on the target, so the body is pushed away from the player.
        RigBody.AddExplosionForce(_explosionForce, _target.position, _explosionRadius);

        // Mesh.materials hands back an array copy, so the edited array has to be assigned back to
        // take effect.
        var materials = Mesh.materials;
        materials[0] = _deadMaterial;
        Mesh.materials = materials;

        Destroy(gameObject, _destroyDelay);
        // Delisting keeps GetTarget from choosing this enemy again during the destroy delay.
        Test2FightController.Instance.DelistEnemy(this);
    }
}
