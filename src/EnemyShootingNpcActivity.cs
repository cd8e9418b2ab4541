/*
 * Runs the same firing loop as the player-shooting state but aims at EnemyManager.TargetNpc and
 * passes damage to the target's NpcDamageController. A missing or destroyed target, or one at or
 * beyond PlayerAttackRadius, sends the enemy back to EnemyIdleActivity.
 */
using UnityEngine;

public class EnemyShootingNpcActivity : EnemyActivityBase
{
    private void OnEnable()
    {
        Manager.Anim.ToShooting();
    }

    private void Update()
    {
        // Unity's null check is also false for a destroyed target, such as an NPC removed after
        // its death delay.
        if (!Manager.TargetNpc)
        {
            Manager.SwitchActivity<EnemyIdleActivity>();
            return;
        }

        transform.LookAt(Manager.TargetNpc);
        var angle = transform.eulerAngles;
        angle.x = 0;
        angle.z = 0;
        transform.eulerAngles = angle;
        if (Manager.Weapon.IsReady)
        {
            Manager.Weapon.Shot(transform.forward);
            Manager.Anim.Shot();
            var dmgCtr = Manager.TargetNpc.GetComponent<NpcDamageController>();
            if (dmgCtr)
            {
                // The enemy's position is the hit origin, so the NPC is thrown away from the
                // shooter.
                dmgCtr.OnShot(transform.position);
            }
        }

        if (Vector3.Distance(transform.position, Manager.TargetNpc.position) <
            Linker.Params.PlayerAttackRadius)
        {
            return;
        }

        // Clearing the target first keeps EnemyIdleActivity from switching straight back here.
        Manager.TargetNpc = null;
        Manager.SwitchActivity<EnemyIdleActivity>();
    }
}
