/*
 * Returns a shot effect to Linker.ShotEffectsPool and deactivates it once its particle system,
 * children included, has finished. Deactivating stops LateUpdate, so the effect returns once per
 * activation.
 */
using UnityEngine;
public class PooledParticle : MonoBehaviour
{
    private ParticleSystem _particle;
    private ParticleSystem Particle
    {
        get
        {
            if (!_particle)
            {
                _particle = GetComponent<ParticleSystem>();
            }
            return _particle;
        }
    }

    void LateUpdate()
    {
        if (!Particle.IsAlive(true))
        {
            ReturnToPool();
        }
    }
    void ReturnToPool()
    {
        Linker.ShotEffectsPool.ReturnObjectToPool(this.gameObject);
        this.gameObject.SetActive(false);
    }

}
