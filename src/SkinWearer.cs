/*
 * On Start, puts the material whose SkinName matches the equipped shop item's Name into the mesh's
 * first material slot.
 */
using UnityEngine;
using System.Linq;
public class SkinWearer : MonoBehaviour
{
    [SerializeField]
    private SkinMaterial[] _skinMats;
    [SerializeField]
    private SkinnedMeshRenderer _mesh;

    void Start()
    {
        var mats = _mesh.materials;

        // First throws if no entry matches.
        mats[0] = _skinMats.First(m => m.SkinName == SimpleShop.ShopManager.GetEquipedItem().Name).Mat;

        // The materials array is a copy, so it must be assigned back for the change to apply.
        _mesh.materials = mats;

    }
}
[System.Serializable]
public class SkinMaterial
{
    public Material Mat;
    public string SkinName;
}
