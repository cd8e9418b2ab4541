/*
 * Shows the wing model and drives its animator triggers; the model starts hidden from Awake.
 */
using UnityEngine;

public class WingsController : MonoBehaviour {
    Animator _anim;

    bool _isOn;

    void Awake () {
        _anim = GetComponent<Animator> ();
        gameObject.SetActive (false);
    }

    public void SetWings (bool set) {
        // Repeats are ignored. Both triggers are cleared so only the newest fires, and turning off
        // leaves the object active for the off animation.
        if (_isOn == set) return;
        if (set) gameObject.SetActive (true);
        _anim.ResetTrigger ("WingsOff");
        _anim.ResetTrigger ("WingsOn");
        _anim.SetTrigger ((set) ? "WingsOn" : "WingsOff");
        _isOn = set;
    }
}
