/*
 * Spawns test enemies when Space is pressed and tracks the living ones, so the player can ask for
 * a random enemy within attack radius. Awake sets the static Instance, and enemies and the player
 * reach the controller through it. Each enemy leaves the list through DelistEnemy once hit.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Test2FightController : MonoBehaviour
{
    /// <summary>
    /// Awake assigns this, so it is only usable after this controller has woken.
    /// </summary>
    public static Test2FightController Instance;
    
    [SerializeField] private Transform _player;
    [SerializeField] private float _attackRadius;
    [SerializeField] private float _explosionForce;
    [SerializeField] private float _explosionRadius;
    [SerializeField] private GameObject _testEnemyPref;
    [SerializeField] private float _enemySpawnRadius;
    [SerializeField] private float _destroyDelay;
    [SerializeField] private Material _deadMaterial;

    private List<Test2Enemy> _enemyList = new List<Test2Enemy>();

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            SpawnEnemy();
        }
    }

    private void SpawnEnemy()
    {
        // Picks a point inside a sphere of the spawn radius around the world origin and then fixes
        // the height at 1; with a radius of 10, x and z fall within -10 to 10.
        var spawnPosition = Random.insideUnitSphere * _enemySpawnRadius;
        spawnPosition.y = 1;
        var instance = Instantiate(_testEnemyPref, spawnPosition, Quaternion.identity);
        var enemy = instance.GetComponent<Test2Enemy>();
        enemy.Init(_player, _explosionForce, _explosionRadius, _destroyDelay, _deadMaterial);
        _enemyList.Add(enemy);
    }

    /// <summary>
    /// Returns null when no enemies are listed or none is within _attackRadius of the player; the
    /// radius itself counts as within.
    /// </summary>
    public Test2Enemy GetTarget()
    {
        if (!_enemyList.Any()) { return null; }

        List<Test2Enemy> choices = new List<Test2Enemy>();
        foreach (var enemy in _enemyList)
        {
            if (Vector3.Distance(enemy.transform.position, _player.position) <= _attackRadius)
            {
                choices.Add(enemy);
            }
        }

        if (!choices.Any()) { return null; }
        
        // Random.Range with int bounds excludes the upper bound, so the index runs from 0 to Count
        // - 1.
        return choices[Random.Range(0, choices.Count)];
    }

    public void DelistEnemy(Test2Enemy enemy)
    {
        // Enemies that are not in the list are ignored.
        if (!_enemyList.Contains(enemy)) { return; }

        _enemyList.Remove(enemy);
    }
}
