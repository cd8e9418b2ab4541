/*
 * Shooting state against the player. Each frame it turns to face the player on the horizontal
 * plane and fires whenever the weapon's cooldown allows. It switches to EnemyChasingActivity once
 * the player is at or beyond PlayerAttackRadius.
 */
using UnityEngine;

public class EnemyShootingActivity : EnemyActivityBase
{
    private void OnEnable()
    {
        Manager.Anim.ToShooting();
    }

    private void Update()
    {
        transform.LookAt(Linker.PlayerTransform);
        var angle = transform.eulerAngles;
        // Pitch and roll are zeroed so the body only yaws toward the player and stays upright.
        angle.x = 0;
        angle.z = 0;
        transform.eulerAngles = angle;
        if (Manager.Weapon.IsReady)
        {
            Manager.Weapon.Shot(transform.forward);
            Manager.Anim.Shot();
            // Damage is applied straight to the player on every ready shot; the projectile from
            // Weapon.Shot does not decide the hit.
            Linker.PlayerDamageCtr.TakeDamage(Manager.Weapon.Damage);
        }

        if (Vector3.Distance(transform.position, Manager.PlayerTransform.position) <
            Linker.Params.PlayerAttackRadius)
        {
            return;
        }

        Manager.SwitchActivity<EnemyChasingActivity>();
    }
}
