/*
 * Extends the paged quest text window by filling a mission-name field with the current quest's
 * name before the base splits and shows the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestDialogWindow : QuestTextWindow
{
    [SerializeField]
    protected Text MissionNameField;

    public override void InitiateDialog(string dialogText, string endEventName = "")
    {
        MissionNameField.text = QuestManager.Instance.GetCurrentQuestName();
        base.InitiateDialog(dialogText, endEventName);
    }
}
