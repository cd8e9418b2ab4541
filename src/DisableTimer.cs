using UnityEngine;
public class DisableTimer : MonoBehaviour
{
    [SerializeField]
    private float _timeToDisable;
    /// <summary>
    /// The delay restarts on every enable, so pooled objects get the full time each time they are
    /// reused.
    /// </summary>
    void OnEnable()
    {
        // The string must match the method name exactly. An invoke left from an earlier enable
        // would still fire, so it is cancelled first.
        CancelInvoke("Disable");
        Invoke("Disable", _timeToDisable);
    }
    void Disable()
    {
        this.gameObject.SetActive(false);
    }
}
