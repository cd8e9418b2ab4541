using UnityEngine;
using static SceneKit;

/// <summary>The Cave scene: the cave menu, its places and camera, the skin shop and its tiles.</summary>
public static class CaveScene
{
    public static void Build()
    {
    }

    /// <summary>A blank placeholder prefab for each shop item, under "Shop objects prefabs/name".</summary>
    public static void RegisterShopPrefabs()
    {
    }
}
