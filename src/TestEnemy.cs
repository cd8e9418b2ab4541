/*
 * Chases a target with a NavMeshAgent until a trigger collider tagged PlayerAttack enters it. It
 * then stops, is pushed away from the target by an explosion force, takes the dead material and is
 * destroyed after the delay. TestFightController supplies the target and these settings through
 * Init.
 */
using UnityEngine;
using UnityEngine.AI;

public class TestEnemy : MonoBehaviour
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
    /// follow the same pattern.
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

    private void OnTriggerEnter(Collider coll)
    {
        // Skips triggers that arrive during the destroy delay, so Die runs only once.
        if (_isDead) { return; }

        if (!coll.CompareTag("PlayerAttack")) { return; }

        Die();
    }

    private void Die()
    {
        _isDead = true;
        NavAgent.isStopped = true;
        // The blast is centered on the target's position, so the body flies away from the player.
        RigBody.AddExplosionForce(_explosionForce, _target.position, _explosionRadius);

        // Mesh.materials returns an array copy, so the replaced slot takes effect only after
        // reassignment.
        var materials = Mesh.materials;
        materials[0] = _deadMaterial;
        Mesh.materials = materials;
        
        Destroy(gameObject, _destroyDelay);
    }
}
