/*
 * Fires the Animator's Rotate trigger once, startTime seconds after the object wakes.
 */
using UnityEngine;

public class LightRotator : MonoBehaviour
{
    Animator anim;
    public float startTime;

    void Awake()
    {
        anim = GetComponent<Animator>();
        Invoke("StartRotate", startTime);
    }

    void StartRotate()
    {
        anim.SetTrigger("Rotate");
    }
}
