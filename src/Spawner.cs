/*
 * Each time the object is enabled, creates the prefab at this position and rotation and passes it
 * to the current quest with AddTempStuff.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{
    [SerializeField]
    GameObject _somethingToSpawn;

	void OnEnable ()
    {
        Spawn();
	}

   void Spawn()
    {
        GameObject spawned = Instantiate(_somethingToSpawn, transform.position, transform.rotation);
        QuestManager.Instance.CurrentQuest.AddTempStuff(spawned);
    }
}
