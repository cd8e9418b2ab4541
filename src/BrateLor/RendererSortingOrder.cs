/*
 * Copies an inspector-set sorting order onto the attached renderer once at start, which sets its
 * draw order among renderers on the same sorting layer.
 */
using System;

using UnityEngine;


namespace BrateLor
{
    namespace ParticleSystems
    {


        // Set per-renderer SortingOrder.


        [RequireComponent(typeof(Renderer))]


        [Serializable]
        public class RendererSortingOrder : MonoBehaviour
        {

            /// <summary>
            /// Read only in Start; later changes have no effect.
            /// </summary>
            public int sortingOrder;


            void Awake()
            {

                

            }

            void Start()
            {

                GetComponent<Renderer>().sortingOrder = sortingOrder;

            }

            void Update()
            {

                

            }

        }


    }

}
