using UnityEngine;

/// <summary>
/// When enabled, gives each enemy the fight group, grounds it and unparents it, then enables the
/// group; when disabled, only the group is disabled.
/// </summary>
public class QuestFightController : MonoBehaviour
{

    [SerializeField]
    protected FightGroup _fightGroup;

    [SerializeField]
    protected EnemyManager[] _enemyArray;


    protected virtual void OnEnable()
    {
        foreach (var enemy in _enemyArray)
        {
            enemy.Init(_fightGroup);
            enemy.OnGrounded();

            // Once unparented, enemies are not deactivated along with this object.
            enemy.transform.SetParent(null);
        }

        _fightGroup.Enable();
    }

    protected virtual void OnDisable()
    {
        _fightGroup.Disable();
    }
}
