/*
 * Destroys its game object a set number of seconds after it starts, two by default.
 */
using UnityEngine;


namespace BrateLor
{
    namespace ParticleSystems
    {


        [System.Serializable]
        public class DestroyAfterTime : MonoBehaviour
        {

            public float time = 2.0f;


            void Start()
            {

                Destroy(gameObject, time);

            }

        }

    }

}
