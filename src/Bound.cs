/*
 * Caches the object's MeshRenderer at start, logs its bounds width and height, and stores the
 * bounds center.
 */
using UnityEngine;

public class Bound : MonoBehaviour {
    MeshRenderer render;
    Vector3 leftCorner;
    Vector3 center;

    // Use this for initialization
    void Start () {
        render = GetComponent<MeshRenderer>();
        Debug.Log(render.bounds.size.x);
        Debug.Log(render.bounds.size.y);

        center = render.bounds.center;
    }
	
}
