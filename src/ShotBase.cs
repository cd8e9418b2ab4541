/*
 * Base for pooled projectiles. Subclasses set MoveSpeed and Timer in OnEnable, and Init activates
 * the object and places it. FixedUpdate moves the shot forward and counts down its lifetime.
 * Expiry or any trigger hit deactivates the shot and returns it to Linker.ShotsPool.
 */
using UnityEngine;

public class ShotBase : MonoBehaviour
{
    protected float MoveSpeed;
    protected float Timer;

    private Rigidbody _rig;
    protected Rigidbody Rig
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

    protected virtual void OnEnable()
    {
    }

    public virtual void Init(Vector3 shotPosition, Quaternion shotRotation)
    {
        // Activating first runs the subclass OnEnable, which resets speed and lifetime before the
        // shot is placed.
        gameObject.SetActive(true);
        transform.position = shotPosition;
        transform.rotation = shotRotation;
    }

    protected virtual void FixedUpdate()
    {
        // Moves MoveSpeed units per second along the shot's facing.
        Rig.MovePosition(Rig.position + transform.forward * MoveSpeed * Time.fixedDeltaTime);
        Timer -= Time.fixedDeltaTime;
        if (Timer <= 0)
        {
            DestroyObj();
        }
    }

    protected virtual void OnTriggerEnter(Collider coll)
    {
        DestroyObj();
    }

    private void DestroyObj()
    {
        gameObject.SetActive(false);
        // Every subclass returns to ShotsPool, the pool that Rifle draws from.
        Linker.ShotsPool.ReturnObjectToPool(gameObject);
    }
}
