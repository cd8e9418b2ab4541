using UnityEngine;

/// <summary>
/// Interacts with actors who apply tracking method;
/// Actors which do not apply track method should put this component into their body and it will manage simple states animations. 
/// </summary>
public class CitizenActorController : MonoBehaviour
{
    private Animator Anim
    {
        get
        {
            if (!_anim)
                _anim = GetComponent<Animator>();

            return _anim;
        }
    }

    Animator _anim;

    void Start()
    {
        // A random delay of 0 to 3 seconds keeps a crowd of citizens from applauding in sync.
        Invoke("StartApplauseAnim", UnityEngine.Random.Range(0, 3.0f));
    }

    void StartApplauseAnim()
    {
        // The int overload excludes 2, so ApplauseType is 0 or 1.
        Anim.SetInteger("ApplauseType", Random.Range(0, 2));
        Anim.SetBool("Applause", true);
    }
}
