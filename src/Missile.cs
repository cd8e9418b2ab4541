/*
 * Flies a projectile forward at a fixed speed, steering each physics step toward an optional
 * target, and explodes on its first collision or is destroyed when its lifetime runs out. Init
 * sets speed, lifetime and initial aim from the shared Linker parameters; if Update ran before
 * Init, the zero lifetime would destroy the missile at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Missile : MonoBehaviour
{
    private Transform _target;
    private Collider _targetCollider;

    private Transform _trns;
    private Rigidbody _rig;

    private float _speed;
    private float _lifeTimer;
    private bool _exploded;

    /// <summary>
    /// Fetches the transform once and caches it; the Rig property below does the same for the
    /// Rigidbody.
    /// </summary>
    private Transform Trns
    {
        get
        {
            if (!_trns)
            {
                _trns = transform;
            }
            return _trns;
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

    public void Init(Transform target = null)
    {
        _target = target;
        // Looks up the collider once so FixedUpdate can aim at the bounds centre instead of the
        // target's pivot.
        if (_target)
        {
            _targetCollider = _target.GetComponent<Collider>();
        }

        // Assing movement variables
        _speed = Linker.Params.FlaregunMissileSpeed;
        _lifeTimer = Linker.Params.FlareGunMissileLifetime;

        RaycastHit hit;
        // Aims where the camera points: at the first hit within 1000 units on these layers,
        // otherwise along the camera's forward direction.
        if (Physics.Raycast(Linker.CameraTransform.position, Linker.CameraTransform.forward, out hit, 1000f, LayerMask.GetMask("Default", "Aim", "Climb", "Pull")))
        {
            // Set forward rotation to face target
            Trns.LookAt(hit.point);
        }
        else
        {
            Trns.rotation = Quaternion.LookRotation(Linker.CameraTransform.forward);
        }

        // Play launch sound
        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlaySound(SoundManager.SoundName.MissileLaunch);
        }
    }

    private void Update()
    {
        _lifeTimer -= Time.deltaTime;

        if (_lifeTimer <= 0f)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Each step moves speed times fixedDeltaTime along the current forward, for example 20 × 0.02
    /// = 0.4 units.
    /// </summary>
    private void FixedUpdate()
    {
        // Set rotation
        if (_target)
        {
            if (_targetCollider)
            {
                Trns.LookAt(_targetCollider.bounds.center);
            }
            else
            {
                Trns.LookAt(_target);
            }
        }

        // Update position
        Rig.MovePosition(Trns.position + Trns.forward * _speed * Time.fixedDeltaTime);
    }

    private void OnCollisionEnter(Collision coll)
    {
        Explode();
    }

    private void Explode()
    {
        // Destroy is deferred, so a second collider touched in the same step must not explode again.
        if (_exploded)
            return;
        _exploded = true;

        // Create explosion
        GameObject explosion = Instantiate(Linker.Params.ExplosionPrefab, Trns.position, Quaternion.identity);
        // The prefab must carry a SphereCollider, whose radius is set here from the parameters.
        explosion.GetComponent<SphereCollider>().radius = Linker.Params.ExplosionRadius;

        // Self-destruct
        Destroy(gameObject);

        // Play explosion sound
        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlaySound(SoundManager.SoundName.MissileExplosion);
        }
    }
}
