/*
 * Polls the particle system every half second after each enable and, once it and its children have
 * finished, either deactivates the object for reuse or destroys it.
 */
using UnityEngine;
using System.Collections;

// Lifetime management
[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
    public bool OnlyDeactivate;

    void OnEnable()
    {
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            if (!GetComponent<ParticleSystem>().IsAlive(true))
            {
                if (OnlyDeactivate)
                {
                    gameObject.SetActive(false);
                }
                else
                    GameObject.Destroy(gameObject);
                // Ends polling; enabling the object again starts a new check.
                break;
            }
        }
    }
}
