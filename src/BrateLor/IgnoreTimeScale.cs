/*
 * Advances the attached ParticleSystems component each frame by unscaled delta time, so its
 * simulation keeps running while the game's time scale is slowed or set to zero.
 */
namespace BrateLor
{
    namespace ParticleSystems
    {



        using UnityEngine;


        [RequireComponent(typeof(ParticleSystems))]


        [System.Serializable]
        public class IgnoreTimeScale : MonoBehaviour
        {
            ParticleSystems particleSystems;


            void Awake()
            {                

            }

            void Start()
            {
                particleSystems = GetComponent<ParticleSystems>();
            }

            void Update()
            {
                particleSystems.simulate(Time.unscaledDeltaTime);
            }
        }

    }

}
