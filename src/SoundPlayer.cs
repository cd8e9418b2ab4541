/*
 * Ties a named sound to the object's active state: it plays when the object is enabled and stops
 * when it is disabled, if a SoundManager exists.
 */
using UnityEngine;
public class SoundPlayer : MonoBehaviour {

    [SerializeField]
    SoundManager.SoundName _soundName;

    void OnEnable()
    {
        if(SoundManager.Instance)
        {
            SoundManager.Instance.PlaySound(_soundName);
        }
    }
    void OnDisable()
    {
        if (SoundManager.Instance)
        {
            SoundManager.Instance.StopSound(_soundName);
        }
    }
}
