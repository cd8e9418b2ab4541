/*
 * Switches a sibling Animator between idle, walk and run through three triggers. The trigger names
 * are hashed once when the component is constructed, and the Animator is looked up lazily on first
 * use. Every switch clears all three triggers before it sets the new one.
 */
using UnityEngine;

public class CitizenAnimatorController : MonoBehaviour
{
    private Animator _anim;
    private int _walkTrigger;
    private int _idleTrigger;
    private int _runTrigger;

    public CitizenAnimatorController()
    {
        _walkTrigger = Animator.StringToHash("Walk");
        _idleTrigger = Animator.StringToHash("Idle");
        _runTrigger = Animator.StringToHash("Run");
    }

    private Animator Anim
    {
        get
        {
            // Unity's overloaded bool check is false for a missing or destroyed component, so in
            // that case the lookup runs again on the next access.
            if (!_anim)
            {
                _anim = GetComponent<Animator>();
            }
            return _anim;
        }
    }

    public void ToIdle()
    {
        ResetTriggers();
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

    /// <summary>
    /// Clearing all three first means a trigger that was set earlier but not yet consumed cannot
    /// fire after the newer request.
    /// </summary>
    private void ResetTriggers()
    {
        Anim.ResetTrigger(_walkTrigger);
        Anim.ResetTrigger(_idleTrigger);
        Anim.ResetTrigger(_runTrigger);
    }
}
