/*
 * Turns trigger enter and exit by colliders tagged with PlayerDetectorTag into one event, carrying
 * true on enter and false on exit. Other colliders are ignored, and nothing is raised when there
 * are no subscribers.
 */
using UnityEngine;

public class SpawnPointDetector : MonoBehaviour
{
    public delegate void TriggerEvent(bool enter);
    public event TriggerEvent OnPlayerTrigger;
    void OnTriggerEnter(Collider coll)
    {
        if (!coll.CompareTag(Linker.Params.PlayerDetectorTag))
            return;
        if (OnPlayerTrigger == null)
            return;

        OnPlayerTrigger(true);
    }
    void OnTriggerExit(Collider coll)
    {
        if (!coll.CompareTag(Linker.Params.PlayerDetectorTag))
            return;
        if (OnPlayerTrigger == null)
            return;

        OnPlayerTrigger(false);
    }
}
