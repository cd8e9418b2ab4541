/*
 * Spawns a TestEnemy prefab on each Space press at a random point within the spawn radius, at
 * height 1. It hands each one the player and the death settings, and keeps no list of the spawned
 * enemies.
 */
using UnityEngine;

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
        var spawnPosition = Random.insideUnitSphere * _enemySpawnRadius;
        spawnPosition.y = 1;
        var instance = Instantiate(_testEnemyPref, spawnPosition, Quaternion.identity);
        // The prefab must carry a TestEnemy component, or this lookup yields nothing to
        // initialize.
        var enemy = instance.GetComponent<TestEnemy>();
        enemy.Init(_player, _explosionForce, _explosionRadius, _destroyDelay, _deadMaterial);
    }
}
