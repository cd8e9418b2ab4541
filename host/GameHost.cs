using AppodealAds.Unity.Android;
using CnControls;
using UnityEngine;

/// <summary>
/// Unity's part for this game: a fresh engine with the three scenes registered and the shared
/// assets made (the GlobalParams asset, prefabs, the shop item prefabs).
/// </summary>
public static class GameHost
{
    public static GlobalParams Params { get; private set; }

    public static void Setup(string dataPath)
    {
        Engine.Reset(dataPath);
        // The project's physics settings: queries pass through triggers (such as the hero's wide player
        // detector), and the detector's layer passes through water, which kills only the hero's body,
        // and through itself, where the rifle shots fly.
        Physics.queriesHitTriggers = false;
        int ignoreRaycast = LayerMask.NameToLayer("Ignore Raycast");
        Physics.IgnoreLayerCollision(ignoreRaycast, LayerMask.NameToLayer("Water"));
        Physics.IgnoreLayerCollision(ignoreRaycast, ignoreRaycast);
        CnInputManager.ResetAll();
        AppMetrica.Reset();
        AndroidAppodealClient.Reset();
        Params = GameScene.MakeParams();
        Engine.RegisterScene("Menu", MenuScene.Build);
        Engine.RegisterScene("Game", GameScene.Build);
        Engine.RegisterScene("Cave", CaveScene.Build);
        CaveScene.RegisterShopPrefabs();
    }
}
