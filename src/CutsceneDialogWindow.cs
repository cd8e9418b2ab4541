/*
 * Shows a cutscene dialog line with a character portrait, setting the sprite before handing the
 * text and optional end event to the base window.
 */
using UnityEngine;
using UnityEngine.UI;

public class CutsceneDialogWindow : QuestTextWindow
{
    [SerializeField]
    protected Image CharacterImage;

    public void InitiateDialog(string dialogText, Sprite characterIcon, string endEventName = "")
    {
        CharacterImage.sprite = characterIcon;
        base.InitiateDialog(dialogText, endEventName);
    }
}
