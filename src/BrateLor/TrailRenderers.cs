/*
 * Collects the trail renderers on this object and its children at start and lets callers switch
 * their auto-destruct flag together; its lifecycle methods are virtual so subclasses can extend
 * them.
 */
namespace BrateLor
{
    namespace ParticleSystems
    {


        using System;

        using UnityEngine;


        [Serializable]
        public class TrailRenderers : MonoBehaviour
        {

            [HideInInspector]
            public TrailRenderer[] trailRenderers;


            protected virtual void Awake()
            {

               
            }

            protected virtual void Start()
            {

                trailRenderers = GetComponentsInChildren<TrailRenderer>();

            }

            protected virtual void Update()
            {


            }

            /// <summary>
            /// Must be called after Start, which fills the array this loop walks.
            /// </summary>
            public void setAutoDestruct(bool value)
            {

                for (int i = 0; i < trailRenderers.Length; i++)
                    trailRenderers[i].autodestruct = value;

            }

        }

    }

}
