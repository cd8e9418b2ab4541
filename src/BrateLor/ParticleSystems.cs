namespace BrateLor
{
    namespace ParticleSystems
    {
        using UnityEngine;

        /// <summary>
        /// Advances the particle systems on this object and its children by hand.
        /// </summary>
        public class ParticleSystems : MonoBehaviour
        {
            public void simulate(float deltaTime)
            {
                foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
                {
                    ps.Simulate(deltaTime, false, false);
                }
            }
        }
    }
}
