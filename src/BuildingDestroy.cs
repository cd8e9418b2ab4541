/*
 * Swaps a building's intact model for its destroyed model when an object tagged with the missile
 * tag hits it. A context-menu command turns off gravity on building Rigidbodies.
 */
using UnityEngine;

public class BuildingDestroy : MonoBehaviour
{

    public GameObject destroyedBuilding;
    public GameObject normalBuilding;

    void OnCollisionEnter(Collision coll)
    {
        if (coll.gameObject.CompareTag(Linker.Params.MissileTag))
        {
            normalBuilding.SetActive(false);
            destroyedBuilding.SetActive(true);
        }
    }


    [ContextMenu("Set colliders")]
    public void SetColliders()
    {
        // Acts on every BuildingDestroy in the scene, not only this one; buildings without a
        // Rigidbody are skipped.
        BuildingDestroy[] buildings = FindObjectsOfType<BuildingDestroy>();
        foreach (var b in buildings)
        {
            Rigidbody rb = b.GetComponent<Rigidbody>();
            if (rb == null) continue;

            rb.useGravity = false;
        }
    }
}
