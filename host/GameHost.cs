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
