/*
 * Base pickup: its children are shown only while the player's detector trigger overlaps it, and
 * touching the player-tagged collider calls OnPickedUp, which destroys the object unless a
 * subclass overrides it.
 */
using UnityEngine;

public class CollectableObject : MonoBehaviour
{

    private Transform _trns;

    /// <summary>
    /// Caches the transform lazily on first access.
    /// </summary>
    protected Transform Trns
    {
        get
        {
            if (!_trns) _trns = transform;
            return _trns;
        }
    }


    /// <summary>
    /// Toggles direct children only; the root object itself stays active.
    /// </summary>
    protected virtual void Disable(bool disable)
    {
        for (int i = 0; i < Trns.childCount; i++)
        {
            Trns.GetChild(i).gameObject.SetActive(!disable);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // The detector tag is checked first, so a collider carrying it never triggers a pickup.
        if (col.CompareTag(Linker.Params.PlayerDetectorTag))
            Disable(false);
        else if (col.CompareTag(Linker.Params.PlayerTag))
            OnPickedUp();
    }

    void OnTriggerExit(Collider coll)
    {
        if (coll.CompareTag(Linker.Params.PlayerDetectorTag))
            Disable(true);
    }

    protected virtual void OnPickedUp()
    {
        Destroy(gameObject);
    }

}
