/*
 * Kills its object once, through any of three routes: a trigger contact with an explosion-tagged
 * collider, an explicit lethal hit, or a pull. Each route ends in Die, and the IsDead flag lets
 * Die run only once. Dying raises OnDie and places a short-lived panic trigger sphere at the spot.
 */
using UnityEngine;

public class DamageController : MonoBehaviour, IPullable
{
    protected bool IsDead;

    public event System.Action OnDie;

    protected virtual void OnTriggerEnter(Collider coll)
    {
        if (!coll.CompareTag(Linker.Params.ExplosionTag))
            return;
        if (IsDead)
            return;
        OnLethalHit(coll.transform.position);
    }

    public virtual void OnLethalHit(Vector3 hitOrigin)
    {
        if (IsDead)
            return;
        Die();
    }

    public virtual void Die()
    {
        if (IsDead)
            return;
        IsDead = true;
        if (OnDie != null)
            OnDie();
        // The sphere has only a trigger SphereCollider of radius PanicAreaRadius and the panic
        // tag, and Destroy removes it one second later.
        GameObject panicSphere = new GameObject("Panic");
        panicSphere.tag = Linker.Params.PanicObjectTag;
        panicSphere.transform.position = transform.position;
        var sphColl = panicSphere.AddComponent<SphereCollider>();
        sphColl.isTrigger = true;
        sphColl.radius = Linker.Params.PanicAreaRadius;
        Destroy(panicSphere, 1);
    }

    public virtual void OnPulled(Vector3 pullForce)
    {
        if (IsDead)
            return;
        Die();
    }
}
