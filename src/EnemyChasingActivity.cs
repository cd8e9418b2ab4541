/*
 * While enabled, this activity runs the enemy toward the player's position every frame and hands
 * over to the shooting activity once within a stopping distance chosen on enable. Disabling it
 * halts the agent. Each step is skipped when the agent is off the NavMesh or disabled.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyChasingActivity : EnemyActivityBase
{
    private float _stoppingDistance;

    private void OnEnable()
    {
        if (!Manager.NavAgent.isOnNavMesh || !Manager.NavAgent.isActiveAndEnabled)
            return;
        Manager.Anim.ToRun();
        // The distance is the attack radius minus the shooting gap, plus Helper.crnd scaled by
        // EnemyGapRange. Example: radius 20 and gap 5 give a base of 15 before that term.
        _stoppingDistance = Linker.Params.PlayerAttackRadius - Linker.Params.EnemyShootingGap + Helper.crnd() * Linker.Params.EnemyGapRange;
        // The agent aims to stop one unit short of the switch distance, so the Update check is met
        // before the agent settles.
        Manager.NavAgent.stoppingDistance = _stoppingDistance - 1;
        Manager.NavAgent.isStopped = false;
    }

    private void Update()
    {
        if (!Manager.NavAgent.isOnNavMesh || !Manager.NavAgent.isActiveAndEnabled)
            return;
        Manager.NavAgent.SetDestination(Manager.PlayerTransform.position);
        if (Vector3.Distance(transform.position, Manager.PlayerTransform.position) > _stoppingDistance)
            return;
        Manager.SwitchActivity<EnemyShootingActivity>();
    }

    private void OnDisable()
    {
        if (Manager.NavAgent.isActiveAndEnabled && Manager.NavAgent.isOnNavMesh)
            Manager.NavAgent.isStopped = true;
    }
}
