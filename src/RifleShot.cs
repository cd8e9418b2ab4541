/*
 * Rifle projectile that takes its speed and lifetime from Linker.Params each time it is enabled.
 * On hitting a trigger it spawns a pooled impact effect at its own position and rotation before
 * the base class returns it to the pool.
 */
using UnityEngine;

public class RifleShot : ShotBase
{
    protected override void OnEnable()
    {
        base.OnEnable();
        // Setting these in OnEnable gives every reused pooled shot a full lifetime.
        MoveSpeed = Linker.Params.RifleShotSpeed;
        Timer = Linker.Params.RifleShotLifetime;
    }

    protected override void OnTriggerEnter(Collider coll)
    {
        var shotEffect = Linker.ShotEffectsPool.GetObjectFromPool();
        if (!shotEffect)
        {
            Debug.Log("Pool is empty");
            return;
        }

        shotEffect.transform.position = transform.position;
        shotEffect.transform.rotation = transform.rotation;
        shotEffect.SetActive(true);
        base.OnTriggerEnter(coll);
    }
}
