/*
 * Runs an enemy's chase-and-fight state machine on top of LivingEntity, checked on every Update.
 * While Chasing, the enemy drops back to Walking beyond AggroRadius and switches to CanHit once
 * its agent has settled within stopping distance of the player. Otherwise it keeps repathing to
 * the player. OnFight hands the body to root motion and disables the solid colliders for the
 * fight, then restores them and resumes chasing. Dying re-enables the colliders and clears the
 * fighting flag two seconds later.
 */
using UnityEngine;
using System.Linq;

public class Enemy : LivingEntity
{
    protected EnemyStates State;

    public int EnemyIndex;
    protected float AggroRadius = 10;
    protected int AnimWalkHash;
    protected int AnimIdleHash;
    protected int AnimRunHash;

    /// <summary>
    /// Only the non-trigger colliders of the hierarchy, collected in Awake. These are the ones
    /// switched off during a fight and back on after it or on death.
    /// </summary>
    private Collider[] _colls;

    private bool _isFighting;

    protected enum EnemyStates
    {
        Walking,
        Waiting,
        Chasing,
        CanHit,
        InFight,
        Staying
    }

    protected override void Awake()
    {
        base.Awake();
        AnimWalkHash = Animator.StringToHash("Walk");
        AnimIdleHash = Animator.StringToHash("Idle");
        AnimRunHash = Animator.StringToHash("Run");
        var tempCols = GetComponentsInChildren<Collider>().ToList();
        tempCols.RemoveAll(c => c.isTrigger);
        _colls = tempCols.ToArray();
    }

    protected override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
        CheckState();
    }

    protected virtual void CheckState()
    {
        // InFight and Waiting freeze the machine. Walking and CanHit reach the switch but do
        // nothing, and Staying falls to default, so only Chasing acts here.
        if (Dead || State == EnemyStates.InFight || State == EnemyStates.Waiting)
            return;
        switch (State)
        {
            case EnemyStates.Walking:
                break;
            case EnemyStates.Chasing:
                if (Vector3.Distance(Player.position, Tform.position) > AggroRadius)
                {
                    SwitchState(EnemyStates.Walking);
                    break;
                }
                // Arrival needs several things at once. No path may still be computing, and both
                // the straight-line distance to the player and the agent's remaining path must be
                // within stoppingDistance. Then there must be either no path or a squared speed of
                // at most 0.01, meaning a speed of 0.1. Example: with stoppingDistance 2, a player
                // 1.5 away and a speed of 0.05, the state becomes CanHit.
                if (!NavAgent.pathPending && Vector3.Distance(Player.position, Tform.position) <= NavAgent.stoppingDistance && NavAgent.remainingDistance <= NavAgent.stoppingDistance)
                {
                    if (!NavAgent.hasPath || NavAgent.velocity.sqrMagnitude <= 0.01f)
                    {
                        SwitchState(EnemyStates.CanHit);
                        break;
                    }
                }
                // Reached while in range but not yet settled, so the destination follows the
                // player's current position every frame.
                MoveToPlayer();
                break;
            case EnemyStates.CanHit:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only Walking, Chasing and CanHit set an animator trigger. Walking and Chasing also set the
    /// agent speed. For the other states only the stored State changes.
    /// </summary>
    protected virtual void SwitchState(EnemyStates state)
    {
        switch (state)
        {
            case EnemyStates.Walking:
                Anim.SetTrigger(AnimWalkHash);
                NavAgent.speed = WalkSpeed;
                ResetDestination();
                break;
            case EnemyStates.Chasing:
                Anim.SetTrigger(AnimRunHash);
                NavAgent.speed = RunSpeed;
                break;
            case EnemyStates.CanHit:
                Anim.SetTrigger(AnimIdleHash);
                break;
            default:
                break;
        }
        // The new state is stored after the side effects, and also for states that have no case
        // above.
        State = state;
    }

    private void MoveToPlayer()
    {
        if (Dead)
            return;
        NavAgent.SetDestination(Player.position);
    }

    /// <summary>
    /// Colliders are re-enabled here in case death came mid-fight while they were off. Invoke finds
    /// EndFight by its string name, so renaming that method stops this call from reaching it.
    /// </summary>
    public override void Die()
    {
        base.Die();
        foreach (var coll in _colls)
        {
            coll.enabled = true;
        }
        Invoke("EndFight", 2);
    }

    protected virtual void EndFight()
    {
        _isFighting = false;
    }

    /// <summary>
    /// Overridden empty, so an enemy skips whatever status-point handling the base class does.
    /// </summary>
    protected override void SetStatusPoints()
    {
    }

    /// <summary>
    /// Root motion drives the body during a fight; colliders and the health bar are hidden until it
    /// ends, when the agent and colliders come back and the bar shows again on the next hit.
    /// </summary>
    public void OnFight(bool fight)
    {
        // Root motion is on for the whole fight and off as soon as it ends.
        Anim.applyRootMotion = fight;
        if (fight)
        {
            // The agent is only told to stop or resume when it is active and enabled.
            if (NavAgent.isActiveAndEnabled)
            {
                NavAgent.Stop();
            }
            Healthbar.gameObject.SetActive(false);
            foreach (var coll in _colls)
            {
                coll.enabled = false;
            }
        }
        else
        {
            if (NavAgent.isActiveAndEnabled)
            {
                NavAgent.Resume();
            }
            ResetDestination();
            foreach (var coll in _colls)
            {
                coll.enabled = true;
            }
        }
        // The flag is recorded before the Dead check, so a dead enemy still tracks fighting, but
        // it gets no state switch.
        _isFighting = fight;
        if (Dead)
        {
            return;
        }
        // Ending a fight sends a living enemy to Chasing, not Walking. CheckState then decides
        // from there whether it is out of range.
        SwitchState(fight ? EnemyStates.InFight : EnemyStates.Chasing);
    }

    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
        // This runs after the base damage handling, so during a fight it overrides any change the
        // base made to the bar's visibility.
        if (_isFighting)
        {
            Healthbar.gameObject.SetActive(false);
        }
    }

    public virtual void WaitForEndFight()
    {
        // Walking sets the walk trigger and walk speed and resets the destination, which lifts the
        // freeze that InFight put on CheckState.
        SwitchState(EnemyStates.Walking);
    }
}
