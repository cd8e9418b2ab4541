/*
 * Toggles the attached light on and off, waiting at least time seconds of scaled game time between
 * toggles.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof (Light))]
public class WFX_LightFlicker : MonoBehaviour
{
    public float time = 0.05f;

    float timer;

    void Start()
    {
        timer = time;
        StartCoroutine("Flicker");
    }

    IEnumerator Flicker()
    {
        while (true)
        {
            GetComponent<Light>().enabled = !GetComponent<Light>().enabled;

            // The do-while always yields at least one frame, so the light toggles at most once per
            // frame even for tiny times.
            do
            {
                timer -= Time.deltaTime;
                yield return null;
            }
            while (timer > 0f);

            timer = time;
        }
    }
}
