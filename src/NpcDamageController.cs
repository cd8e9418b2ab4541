/*
 * Handles damage for NPCs on top of DamageController. Lethal hits and enemy shots throw the body
 * away from the hit origin through the ragdoll. Death switches the model to ragdoll and schedules
 * its removal. Citizens award player status on lethal hits and on the pull that kills them. Every
 * entry point except OnPulled ignores an NPC that is already dead.
 */
using UnityEngine;

public class NpcDamageController : DamageController
{
    [SerializeField] private bool _isCitizen;
    private Animator _anim;
    private RagdollController _ragdoll;

    private Animator Anim
    {
        get
        {
            if (!_anim)
            {
                _anim = GetComponent<Animator>();
            }

            return _anim;
        }
    }

    private RagdollController Ragdoll
    {
        get
        {
            if (!_ragdoll)
            {
                _ragdoll = GetComponent<RagdollController>();
            }

            return _ragdoll;
        }
    }

    // Самострелы NPC не учитываются
    public void OnShot(Vector3 hitOrigin)
    {
        if (IsDead) return;

        // Calling the base OnLethalHit directly bypasses the override below, so the citizen status
        // award is never reached from an enemy shot.
        base.OnLethalHit(hitOrigin);
        // Example: an NPC 3 units east of the hit at equal height gives direction (1, 0, 0),
        // raised to (1, 0.5, 0) and divided by 1 + 3, so the force is (0.25, 0.125, 0) times
        // ExplosionForce. Because y is set after normalizing, every throw has the same upward
        // tilt.
        var explosionDirection = (transform.position - hitOrigin).normalized;
        explosionDirection.y = 0.5f;
        // The force shrinks with the NPC's distance from the hit origin.
        var explosionResult = explosionDirection * Linker.Params.ExplosionForce /
                              (1 + Vector3.Distance(hitOrigin, transform.position));
        Ragdoll.AddForceToRagdoll(explosionResult);
    }

    public override void OnLethalHit(Vector3 hitOrigin)
    {
        if (IsDead) return;

        base.OnLethalHit(hitOrigin);
        var explosionDirection = (transform.position - hitOrigin).normalized;
        explosionDirection.y = 0.5f;
        var explosionResult = explosionDirection * Linker.Params.ExplosionForce /
                              (1 + Vector3.Distance(hitOrigin, transform.position));
        Ragdoll.AddForceToRagdoll(explosionResult);
        if (!_isCitizen)
        {
            return;
        }

        PlayerData.Status += Linker.Params.CitizenStatusPoints;
        UiManager.Instance.SetStatus();
    }

    public override void Die()
    {
        if (IsDead) return;

        base.Die();
        Ragdoll.EnableRagdoll();
        // The Animator is turned off so it stops posing the bones that the ragdoll now moves.
        Anim.enabled = false;
        Destroy(gameObject, Linker.Params.NpcDestroyAfterDeathTime);
    }

    /// <summary>
    /// A dead body can still be pulled, but only the pull that kills a citizen adds status.
    /// </summary>
    public override void OnPulled(Vector3 pullForce)
    {
        // Read before base.OnPulled, which may mark the NPC dead, so the check below sees the
        // state from before this pull.
        var wasDead = IsDead;
        base.OnPulled(pullForce);
        Ragdoll.AddForceToRagdoll(pullForce);
        if (!_isCitizen || wasDead)
        {
            return;
        }

        PlayerData.Status += Linker.Params.CitizenStatusPoints;
        UiManager.Instance.SetStatus();
    }
}
