/*
 * Idle behaviour for an enemy: it plays the idle animation and, while the manager holds no NPC
 * target, searches for the nearest NPC at a fixed interval. Once EnemyManager.TargetNpc is set it
 * hands control to EnemyShootingNpcActivity, which reads and later clears that same field.
 */
using System.Linq;
using UnityEngine;

public class EnemyIdleActivity : EnemyActivityBase
{
    private float _targetTimer;

    private void OnEnable()
    {
        Manager.Anim.ToIdle();
    }

    private void Update()
    {
        if (!Manager.TargetNpc)
        {
            // _targetTimer starts at zero, so the first frame without a target searches at once;
            // later searches wait EnemyTargetUpdateDelay seconds.
            _targetTimer -= Time.deltaTime;
            if (_targetTimer <= 0f)
            {
                Manager.TargetNpc = GetClosestTarget();
                _targetTimer = Linker.Params.EnemyTargetUpdateDelay;
            }
        }
        else
        {
            Manager.SwitchActivity<EnemyShootingNpcActivity>();
        }
    }

    public Transform GetClosestTarget()
    {
        // A short upward cast acts as a sphere overlap around the enemy, with radius
        // PlayerAttackRadius minus EnemyShootingGap (e.g. 10 - 2 = 8), inside the range
        // EnemyShootingNpcActivity keeps a target within.
        var allHits = Physics.SphereCastAll(transform.position,
            Linker.Params.PlayerAttackRadius - Linker.Params.EnemyShootingGap,
            Vector3.up, 0.1f);
        var allNpc = allHits.Where(r => r.transform.CompareTag(Linker.Params.NpcTag)).ToArray();
        if (!allNpc.Any()) return null;
        var allNpcSort = allNpc.OrderBy(h => Vector3.Distance(transform.position, h.transform.position)).ToArray();
        return allNpcSort[0].transform;
    }
}
