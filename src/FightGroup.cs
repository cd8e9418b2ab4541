/*
 * Coordinates a group of enemies around the player. Update runs only while the group is enabled
 * and switches between idle and chase by distance to the player. Each switch walks the enemies
 * into the matching activity one by one, with random pauses. Enemies join through AddEnemy and
 * leave through DelistEnemy, and fight music is turned off when the last one leaves. Enable
 * registers the group as Linker.CurrentFightGroup; Disable destroys all members and clears that
 * link.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class FightGroup : MonoBehaviour
{
    private enum GroupState
    {
        Idle,
        Chase
    }

    private Coroutine _currentTransition;
    private GroupState _state;
    private List<EnemyManager> _enemyList = new List<EnemyManager>();

    void Update()
    {
        switch (_state)
        {
            case GroupState.Idle:
                if (Vector3.Distance(this.transform.position, Linker.PlayerTransform.position) <= Linker.Params.GroupAgroDistance)
                {
                    SwitchState(GroupState.Chase);
                }
                break;
            case GroupState.Chase:
                // Leaving chase needs the extra shooting gap, so the group does not flicker at the
                // edge: with 10 and 3, chase starts within 10 and ends beyond 13.
                if(Vector3.Distance(this.transform.position, Linker.PlayerTransform.position) > Linker.Params.GroupAgroDistance + Linker.Params.EnemyShootingGap)
                {
                    SwitchState(GroupState.Idle);
                }
                break;
        }
    }
    void SwitchState(GroupState newState)
    {
        // A half-finished transition is stopped so two coroutines never switch the same enemies to
        // opposite activities.
        if (_currentTransition != null)
            StopCoroutine(_currentTransition);

        _state = newState;

        switch (newState)
        {
            case GroupState.Idle:
                _currentTransition = StartCoroutine(TransitToState<EnemyReturnActivity>());
                if(SoundManager.Instance && _enemyList.Any())
                {
                    SoundManager.Instance.PlayFightMusic(false);
                }
                break;
            case GroupState.Chase:
                _currentTransition = StartCoroutine(TransitToState<EnemyChasingActivity>());
                // An emptied group starts no fight music, as Idle turns none off.
                if(SoundManager.Instance && _enemyList.Any())
                {
                    SoundManager.Instance.PlayFightMusic(true);
                }
                break;
        }
    }
    IEnumerator TransitToState<T>() where T : EnemyActivityBase
    {
        // Pauses average GroupSwitchTime over the members, and each is drawn from half to one and
        // a half of that average: 2 seconds for 4 enemies gives 0.25 to 0.75 seconds.
        var averageTime = (Linker.Params.GroupSwitchTime / _enemyList.Count);
        EnemyManager[] tempArray = new EnemyManager[_enemyList.Count];
        // Iterating a copy lets members be added or removed during the pauses; destroyed ones are
        // skipped.
        _enemyList.CopyTo(tempArray);
        foreach (var enemy in tempArray)
        {
            if (!enemy)
                continue;

            enemy.SwitchActivity<T>();
            float rndDelay = Random.Range(averageTime - averageTime / 2, averageTime + averageTime / 2);
            yield return new WaitForSeconds(rndDelay);
        }
    }
    public EnemyManager GetTarget()
    {
        if (!_enemyList.Any()) return null;

        List<EnemyManager> tempList = new List<EnemyManager>();
        foreach (var e in _enemyList)
        {
            // Picks uniformly among members within PlayerAttackRadius of the player, and returns
            // null when none are in range.
            if (Vector3.Distance(e.transform.position, Linker.PlayerTransform.position) <= Linker.Params.PlayerAttackRadius)
            {
                tempList.Add(e);
            }
        }
        if (!tempList.Any()) return null;
        return tempList[Random.Range(0, tempList.Count)];
    }
    public void AddEnemy(EnemyManager enemy)
    {
        if (_enemyList.Contains(enemy))
            return;
        // A disabled group destroys enemies handed to it rather than keeping them.
        if(!enabled)
        {
            Destroy(enemy.gameObject);
            return;
        }
        _enemyList.Add(enemy);
        if (_state == GroupState.Chase)
        {
            enemy.SwitchActivity<EnemyChasingActivity>();
        }
    }
    public void DelistEnemy(EnemyManager enemy)
    {
        if (!_enemyList.Contains(enemy))
        {
            return;
        }
        _enemyList.Remove(enemy);
        if (!_enemyList.Any() && SoundManager.Instance)
        {
            SoundManager.Instance.PlayFightMusic(false);
        }
    }

    public void Enable()
    {
        this.enabled = true;
        Linker.CurrentFightGroup = this;
    }
    public void Disable()
    {
        foreach (var enemy in _enemyList)
        {
            Destroy(enemy.gameObject);
        }
        _enemyList.Clear();
        this.enabled = false;
        if (Linker.CurrentFightGroup == this)
        {
            Linker.CurrentFightGroup = null;
        }
    }
}
