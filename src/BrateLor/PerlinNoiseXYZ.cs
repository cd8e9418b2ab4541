/*
 * Combines three independent Perlin channels into a Vector3 noise offset; init seeds each channel,
 * and xyz samples all three at one shared, scaled time.
 */
using System;

using UnityEngine;

namespace BrateLor
{
    namespace ParticleSystems
    {


        [System.Serializable]
        public class PerlinNoiseXYZ
        {

            public PerlinNoise x, y, z;

            public float amplitudeScale = 1.0f;
            public float frequencyScale = 1.0f;


            public void init()
            {
                x.init();
                y.init();
                z.init();
            }

            public Vector3 xyz
            {

                get
                {
                    // frequencyScale speeds up all channels together, on top of each channel's own
                    // frequency.
                    float time = Time.time * frequencyScale;

                    return new Vector3(x.getValue(time), y.getValue(time), z.getValue(time)) * amplitudeScale;
                }

            }

        }

    }

}
