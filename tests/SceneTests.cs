/*
 * Checks what each scene shows right after loading: the menu panel instead of the progress panel,
 * level and money from PlayerData in the Game UI, and the Cave music clip playing.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneTests : GameTest
{
    [Fact]
    public void MenuSceneShowsTheMenuPanelOnceLoadingIsOver()
    {
        Engine.LoadScene("Menu");
        Engine.Step(2);
        Assert.True(MenuManager.Instance.MenuPanel.activeSelf);
        Assert.False(MenuManager.Instance.ProgressPanel.activeSelf);
    }

    [Fact]
    public void GameSceneShowsLevelAndMoneyFromPlayerData()
    {
        PlayerData.Level = 4;
        PlayerData.Money = 1250;
        Engine.LoadScene("Game");
        Engine.Step(2);
        Assert.Equal("4", SceneKit.Get<Text>(UiManager.Instance, "_levelTextField").text);
        // Money is shown with a "$" prefix, so 1250 becomes "$1250".
        Assert.Equal("$1250", SceneKit.Get<Text>(UiManager.Instance, "_moneyTextField").text);
    }

    [Fact]
    public void CaveSceneRequestsTheCaveMusic()
    {
        Engine.LoadScene("Menu");
        Engine.Step(2);
        // Cave is entered from Menu, and the Music source is looked up after that switch.
        Engine.LoadScene("Cave");
        Engine.Step(2);
        var music = Find<AudioSource>("Music");
        Assert.Equal("Cave", music.clip.name);
        Assert.True(music.isPlaying);
    }
}
