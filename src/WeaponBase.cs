/*
 * Fire-rate gate for weapons: Shot clears IsReady, and a per-frame coroutine sets it back after
 * FireDelay seconds. Subclasses add the actual shot and set Damage and FireDelay.
 */
using System.Collections;
using UnityEngine;

public class WeaponBase : MonoBehaviour
{
    [SerializeField] protected Transform ShotOriginPoint;

    public float Damage { get; protected set; }
    public float FireDelay { get; protected set; }
    public bool IsReady { get; protected set; }

    protected virtual void OnEnable()
    {
        // Resetting on enable keeps a cooldown cut short by deactivation from leaving the weapon
        // unready.
        IsReady = true;
    }

    public virtual void Shot(Vector3 shotDirection)
    {
        if (!IsReady) return;
        IsReady = false;
        StartCoroutine(DelayTimer());
    }

    protected IEnumerator DelayTimer()
    {
        var timer = FireDelay;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            // For example, FireDelay 0.5 at 60 frames per second ends after about 30 frames.
            yield return new WaitForEndOfFrame();
        }

        IsReady = true;
    }
}
