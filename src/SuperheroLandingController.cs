/*
 * Plays a landing animation once the object is within 0.2 units above ground. When OnAnimEnd is
 * invoked, it moves the player to this object's position and logs the end event.
 */
using UnityEngine;

/// <summary>
/// Managers default appearing animation 
/// </summary>
public class SuperheroLandingController : MonoBehaviour
{
    // LOCAL, SERIALIZED

    #region serialized props

    [SerializeField]
    string _endEventName;

    #endregion


    // LOCAL

    #region props 

    Animator Anim
    {
        get
        {
            if (!_anim)
                _anim = GetComponent<Animator>();

            return _anim;
        }
    }

    bool IsGrounded => Physics.Raycast(transform.position, -Vector3.up, 0.2f);

    #endregion

    Animator _anim;
    bool _isLanding;

    // UNITY MESSAGES

    #region unity

    void Update()
    {
        if (!IsGrounded)
            return;

        // _isLanding is never reset, so the trigger fires only once per component instance.
        if (_isLanding)
            return;

        _isLanding = true;
        Anim.SetTrigger("Landing");
    }

    public void OnAnimEnd()
    {
        Linker.PlayerTransform.position = transform.position;

        EventsManager.LogEvent(_endEventName);
    }

    #endregion

}
