/*
 * Fills the end screen's title and body from localization keys chosen by the end type, lets the
 * button holder pick the visible buttons, then opens as a popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndPanel : PopupPanel
{
    [SerializeField]
    private Text _titleTextField;

    [SerializeField]
    private Text _mainTextField;

    [SerializeField]
    private EndPanelButtonHolder _buttonHolder;

    public void Show(EndType endType)
    {
        string title = string.Empty;
        string text = string.Empty;

        // End types not listed here leave both texts empty.
        switch (endType)
        {
            case EndType.HeroDeath:

                title = LocalizationManager.GetText("Wasted");
                text = LocalizationManager.GetText("PlayerKilled");
                break;
            case EndType.MissionDeath:
                title = LocalizationManager.GetText("MissionDeadTitle");
                text = LocalizationManager.GetText("MissionDeadText");
                break;
            case EndType.MissionFailed:
                title = LocalizationManager.GetText("MissionFailedTitle");
                text = LocalizationManager.GetText("MissionFailedText");
                break;
        }


       _titleTextField.text = title;
      _mainTextField.text = text;

        _buttonHolder.SetButtonsByEndType(endType);

        // The parameterless base Show activates the panel and pauses audio.
        Show();
    }

    public  void Revive()
    {
        // Revive reloads the current scene through UiManager.
        UiManager.Instance.ReloadScene();
    }
}
