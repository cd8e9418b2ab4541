using UnityEngine;

/// <summary>
/// Spawns an enemy on Space. It keeps no list, since each enemy handles its own death.
/// </summary>
public class TestFightController : MonoBehaviour
{
    [SerializeField] private Transform _player;
    [SerializeField] private float _explosionForce;
    [SerializeField] private float _explosionRadius;
    [SerializeField] private GameObject _testEnemyPref;
    [SerializeField] private float _enemySpawnRadius;
    [SerializeField] private float _destroyDelay;
    [SerializeField] private Material _deadMaterial;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            SpawnEnemy();
        }
    }

    private void SpawnEnemy()
    {
        // The spawn point is within _enemySpawnRadius of the world origin horizontally, at a fixed
        // height of 1.
        var random = Random.insideUnitSphere * _enemySpawnRadius;
        random.y = 1;
        var instance = Instantiate(_testEnemyPref, random, Quaternion.identity);
        var ai = instance.GetComponent<TestEnemy>();
        ai.Init(_player, _explosionForce, _explosionRadius, _destroyDelay, _deadMaterial);
    }
}
