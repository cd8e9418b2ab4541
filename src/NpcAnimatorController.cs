/*
 * Drives an Animator through hashed parameter IDs. State changes reset every trigger and then set
 * one, while Shot and SetGrounded adjust the running state without a reset. Idle and shooting each
 * pick one of two variants at random through an integer parameter set just before the trigger.
 */
using UnityEngine;

public class NpcAnimatorController : MonoBehaviour
{
    private Animator _anim;

    /// <summary>
    /// Hashes are computed once per instance, so Animator calls avoid string lookups.
    /// </summary>
    private readonly int _walkTrigger = Animator.StringToHash("Walk");
    private readonly int _idleTrigger = Animator.StringToHash("Idle");
    private readonly int _idleTypeInt = Animator.StringToHash("IdleType");
    private readonly int _runTrigger = Animator.StringToHash("Run");
    private readonly int _shootingTrigger = Animator.StringToHash("Shooting");
    private readonly int _shootingTypeInt = Animator.StringToHash("ShootingType");
    private readonly int _shotTrigger = Animator.StringToHash("Shot");
    private readonly int _groundedBool = Animator.StringToHash("Grounded");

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

    public void ToIdle()
    {
        // Pending triggers are cleared first, so one set earlier and not yet consumed cannot fire
        // after this state change.
        ResetTriggers();
        // Integer Random.Range excludes its maximum, so the variant is 0 or 1.
        Anim.SetInteger(_idleTypeInt, Random.Range(0, 2));
        Anim.SetTrigger(_idleTrigger);
    }

    public void ToWalk()
    {
        ResetTriggers();
        Anim.SetTrigger(_walkTrigger);
    }

    public void ToRun()
    {
        ResetTriggers();
        Anim.SetTrigger(_runTrigger);
    }

    public void ToShooting()
    {
        ResetTriggers();
        Anim.SetInteger(_shootingTypeInt, Random.Range(0, 2));
        Anim.SetTrigger(_shootingTrigger);
    }

    public void Shot()
    {
        // There is no reset here, so a shot trigger fires on top of the current shooting state.
        Anim.SetTrigger(_shotTrigger);
    }

    public void SetGrounded(bool grounded)
    {
        Anim.SetBool(_groundedBool, grounded);
    }

    private void ResetTriggers()
    {
        // Grounded is a bool rather than a trigger, so it is left unchanged here.
        Anim.ResetTrigger(_walkTrigger);
        Anim.ResetTrigger(_idleTrigger);
        Anim.ResetTrigger(_runTrigger);
        Anim.ResetTrigger(_shootingTrigger);
        Anim.ResetTrigger(_shotTrigger);
    }

    public void ApplyRootMotion(bool rootMotion)
    {
        Anim.applyRootMotion = rootMotion;
    }
}
