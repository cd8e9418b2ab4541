using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Basic class describing actor - npc and their logic. 
/// </summary>
public class Actor : MonoBehaviour
{
    // LOCAL

    #region local props

    NavMeshAgent NavAgent
    {
        get
        {
            if (!_navAgent)
                _navAgent = GetComponent<NavMeshAgent>();

            return _navAgent;
        }
    }

    CitizenAnimatorController Anim
    {
        get
        {
            if (!_anim)
                _anim = GetComponent<CitizenAnimatorController>();

            return _anim;
        }
    }

    #endregion


    // PROTECTED
    protected bool IsMoving;


    NavMeshAgent _navAgent;

    // LOCALS
    CitizenAnimatorController _anim;
    ActorTracker _tracker;

    // UNITY MESSAGES

    #region unity

    public void Init(ActorTracker tracker)
    {
        _tracker = tracker;
    }

    #endregion


    // GLOBAL

    #region public

    /// <summary>
    /// Sets positino for actor to move, and initiate transition to appropriate animations. 
    /// </summary>
    /// <param name="targetPos"> Position to set for actor. </param>
    public virtual void SetDestination(Vector3 targetPos)
    {
        if (NavAgent.enabled && NavAgent.isOnNavMesh)
        {
            IsMoving = true;
            NavAgent.isStopped = false;
            NavAgent.SetDestination(targetPos);
            Anim.ToRun();
        }
    }

    /// <summary>
    /// Checks whether the moving actor has reached his destination. 
    /// </summary>
    protected virtual void Update()
    {
        if (!IsMoving)
            return;

        // While a path is still being computed, remainingDistance is not reliable yet.
        if (NavAgent.pathPending)
            return;

        if (NavAgent.remainingDistance > NavAgent.stoppingDistance)
            return;

        // Arrival needs the agent to be within stopping distance and also either pathless or at
        // rest, so a still-decelerating agent is not reported early.
        if (!NavAgent.hasPath || NavAgent.velocity.sqrMagnitude == 0f)
        {
            OnTargetReached();
        }
    }

    /// <summary>
    /// Stops an actor and set state logic to "Idle". 
    /// </summary>
    public virtual void Stop()
    {
        IsMoving = false;
        Anim.ToIdle();
        NavAgent.isStopped = true;
    }

    #endregion

    // LOCAL

    #region local

    /// <summary>
    /// Scheduled routines for actor reached his destination point - stops an actor and notifies his tracker. 
    /// </summary>
    protected void OnTargetReached()
    {
        Stop();
        // Init must have been called first; otherwise _tracker is null here.
        _tracker.OnActorReachedDestination();
    }
    #endregion
}
