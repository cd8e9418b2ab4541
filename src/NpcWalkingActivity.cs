/*
 * Citizen walking behaviour. On enable it adds a WaypointTracker to follow district waypoints and
 * walks at CitizenWalkSpeed. Entering a trigger tagged with PanicObjectTag switches to running,
 * plays a scream and starts a CitizenPanicTime countdown, after which walking resumes. Disabling
 * restores walk mode and destroys the tracker, whose own OnDisable stops the entity.
 */
using System.Collections;
using UnityEngine;

public class NpcWalkingActivity : MonoBehaviour
{
    private CitizenAnimatorController _anim;
    private UnityEngine.AI.NavMeshAgent _navAgent;
    private SoundPlayer3D _sound;
    private WaypointTracker _tracker;

    /// <summary>
    /// True while the panic countdown runs; it blocks new panic triggers so they do not restart the
    /// countdown.
    /// </summary>
    private bool _isPanic;

    private CitizenAnimatorController Anim
    {
        get
        {
            if (!_anim)
            {
                _anim = GetComponent<CitizenAnimatorController>();
            }

            return _anim;
        }
    }

    private UnityEngine.AI.NavMeshAgent NavAgent
    {
        get
        {
            if (!_navAgent)
            {
                _navAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
            }

            return _navAgent;
        }
    }

    private SoundPlayer3D Sound
    {
        get
        {
            if (!_sound)
            {
                _sound = GetComponent<SoundPlayer3D>();
            }

            return _sound;
        }
    }

    private void OnEnable()
    {
        _tracker = gameObject.AddComponent<WaypointTracker>();
        Panic(false);
    }

    private void Panic(bool panic)
    {
        _isPanic = panic;
        // Any running PanicTimer is stopped first, so an earlier countdown cannot end a newer
        // state.
        StopAllCoroutines();
        if (!panic)
        {
            NavAgent.speed = Linker.Params.CitizenWalkSpeed;
            Anim.ToWalk();
        }
        else
        {
            // For example, with CitizenPanicTime 5 the citizen runs for about five seconds before
            // Panic(false) restores walking.
            StartCoroutine(PanicTimer());
            NavAgent.speed = Linker.Params.CitizenRunSpeed;
            Anim.ToRun();
            Sound.PlaySound(SoundManager.SoundName.PanicScream);
        }
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (!coll.CompareTag(Linker.Params.PanicObjectTag)) return;
        if (_isPanic) return;
        Panic(true);
    }

    private IEnumerator PanicTimer()
    {
        var timer = Linker.Params.CitizenPanicTime;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        Panic(false);
    }

    private void OnDisable()
    {
        Panic(false);
        // Destroying the tracker is what stops movement; a later OnEnable adds a fresh one.
        Destroy(_tracker);
    }
}
