/*
 * Base for enemy activity behaviours, giving each one the EnemyManager on the same GameObject. The
 * manager is fetched lazily and fetched again whenever the cached reference is missing.
 */
using UnityEngine;

public class EnemyActivityBase : MonoBehaviour
{
    private EnemyManager _manager;

    protected EnemyManager Manager
    {
        get
        {
            if (!_manager)
            {
                _manager = GetComponent<EnemyManager>();
            }
            return _manager;
        }
    }
}
