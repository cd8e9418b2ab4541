/*
 * Walks the enemy back to EnemyManager.DescentPoint with its NavMeshAgent, then falls back to the
 * idle activity once it has arrived and stopped. Every agent call is guarded by on-NavMesh and
 * enabled checks, because OnGrounded is what enables the agent.
 */
using UnityEngine;

public class EnemyReturnActivity : EnemyActivityBase
{
    private void OnEnable()
    {
        if (!Manager.NavAgent.isOnNavMesh || !Manager.NavAgent.isActiveAndEnabled) return;
        Manager.Anim.ToWalk();
        Manager.NavAgent.stoppingDistance = 1;
        Manager.NavAgent.isStopped = false;
    }

    private void Update()
    {
        if (!Manager.NavAgent.isOnNavMesh || !Manager.NavAgent.isActiveAndEnabled) return;
        Manager.NavAgent.SetDestination(Manager.DescentPoint);
        if (Manager.NavAgent.pathPending) return;
        // Arrival means being within stoppingDistance (1) and then having either no path or zero
        // velocity; until both hold, the state is kept.
        if (Manager.NavAgent.remainingDistance > Manager.NavAgent.stoppingDistance)
        {
            return;
        }

        if (!Manager.NavAgent.hasPath || Manager.NavAgent.velocity.sqrMagnitude == 0f)
        {
            Manager.SwitchActivity<EnemyIdleActivity>();
        }
    }

    private void OnDisable()
    {
        // Halts the agent so the next activity does not inherit a moving agent.
        if (Manager.NavAgent.isActiveAndEnabled && Manager.NavAgent.isOnNavMesh)
        {
            Manager.NavAgent.isStopped = true;
        }
    }
}
