/*
 * Shows the end-screen buttons that fit the end type: hero death offers revive and menu, mission
 * death adds restart, and mission failure offers restart, resume and menu.
 */
using UnityEngine;

public class EndPanelButtonHolder : MonoBehaviour
{
    [SerializeField]
    private GameObject _reviveBtn;

    [SerializeField]
    private GameObject _restartBtn;

    [SerializeField]
    private GameObject _resumeBtn;

    [SerializeField]
    private GameObject _menuBtn;

    public void SetButtonsByEndType(EndType endType)
    {
        // Hiding all four first keeps buttons from an earlier end screen from staying visible, and
        // end types not listed leave none shown.
        DisableButtons();

        switch (endType)
        {
            case EndType.HeroDeath:
                _reviveBtn.SetActive(true);
                _menuBtn.SetActive(true);
                break;

            case EndType.MissionDeath:
                _reviveBtn.SetActive(true);
                _restartBtn.SetActive(true);
                _menuBtn.SetActive(true);
                break;

            case EndType.MissionFailed:
                _restartBtn.SetActive(true);
                _resumeBtn.SetActive(true);
                _menuBtn.SetActive(true);
                break;
        }
    }

    private void DisableButtons()
    {
        _reviveBtn.SetActive(false);
        _restartBtn.SetActive(false);
        _resumeBtn.SetActive(false);
        _menuBtn.SetActive(false);
    }
}
