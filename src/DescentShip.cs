/*
 * Moves a ship between a stored high and a stored low position, and hands out its spawn points in
 * turn. Move(false) shows the ship and lowers it, raising ReadyToSpawn when it arrives; Move(true)
 * raises it and hides it at the top. Each Move cancels any move still running, so the new move
 * starts from wherever the ship stopped.
 */
using System.Collections;
using UnityEngine;
public class DescentShip : MonoBehaviour
{
    [SerializeField]
    private Vector3 _highPosition, _lowPosition;
    [SerializeField]
    private Transform[] _spawnPoints;
    private Coroutine _moveCoroutine;
    private int _spawnIterator;
    public int SpawnPointsCount { get { return _spawnPoints.Length; } }
    public event System.Action ReadyToSpawn;
    /// <summary>
    /// Because the running coroutine is stopped, a descent interrupted by Move(true) never raises
    /// ReadyToSpawn.
    /// </summary>
    public void Move(bool up)
    {
        if (!up)
        {
            this.gameObject.SetActive(true);
        }
        if(_moveCoroutine != null)
        {
            StopCoroutine(_moveCoroutine);
        }
        if (up)
        {
            _moveCoroutine = StartCoroutine(MoveToPosition(_highPosition, true));
        }
        else
        {
            _moveCoroutine = StartCoroutine(MoveToPosition(_lowPosition, false));
        }
    }
    IEnumerator MoveToPosition(Vector3 endPosition, bool up)
    {
        float timer = Linker.Params.DescentShipMoveTime;
        // Speed spreads the distance over the configured move time, so the trip takes that long
        // from any start: 10 units over 2 seconds gives 5 units per second.
        var distanceDelta = Vector3.Distance(this.transform.position, endPosition) / timer;

        while (timer > 0)
        {
            this.transform.position = Vector3.MoveTowards(this.transform.position, endPosition, distanceDelta * Time.deltaTime);
            timer -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        if (up)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            if (ReadyToSpawn != null)
            {
                ReadyToSpawn();
            }
        }
    }
    public Transform GetSpawnPoint()
    {
        // Round robin over the points: with 3 points, successive calls return 0, 1, 2, 0 and so
        // on.
        var index = _spawnIterator % _spawnPoints.Length;
        _spawnIterator++;
        return _spawnPoints[index];
    }
    [ContextMenu("Set high position")]
    void SetHighPosition()
    {
        _highPosition = transform.position;
    }
    [ContextMenu("Set low position")]
    void SetLowPosition()
    {
        _lowPosition = transform.position;
    }
}
