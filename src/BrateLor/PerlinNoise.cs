/*
 * Produces a smooth noise value centred on zero from Unity's Perlin noise, scaled by amplitude and
 * frequency; init must run first to pick the random offsets that make separate instances differ.
 */
using System;

using UnityEngine;

namespace BrateLor
{
    namespace ParticleSystems
    {

        [System.Serializable]
        public class PerlinNoise
        {

            Vector2 offset;
            public float amplitude = 1.0f;
            public float frequency = 1.0f;


            public void init()
            {
                offset.x = UnityEngine.Random.Range(0.0f, 99999.0f);
                offset.y = UnityEngine.Random.Range(0.0f, 99999.0f);
            }

            public float value
            {

                get
                {

                    return getValue(Time.time);

                }

            }

            public float getValue(float time)
            {

                // Perlin output lies roughly in 0..1, so subtracting 0.5 centres it; with
                // amplitude 2 the result spans about -1 to 1.
                return (Mathf.PerlinNoise(
                time * frequency + offset.x,
                time * frequency + offset.y
                )
                    - 0.5f) * amplitude;

            }

        }

    }

}
