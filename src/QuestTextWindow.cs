using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Splits long dialog text into pages of at most MaxTextLength characters, broken at spaces, and
/// pages through them on NextClick.
/// </summary>
public class QuestTextWindow : MonoBehaviour
{
    [SerializeField]
    protected Text TextField;
    [SerializeField]
    protected int MaxTextLength = 240;

    protected string RawDialogText;
    protected int CurrentPartIndex;
    protected List<string> DialogParts = new List<string>();
    protected string EndEventName;

    public virtual void InitiateDialog(string dialogText, string endEventName = "")
    {
        DialogParts.Clear();
        RawDialogText = dialogText;
        CurrentPartIndex = 0;
        if (RawDialogText.Length <= MaxTextLength)
        {
            DialogParts.Add(RawDialogText);
        }
        else
        {
            string restString = RawDialogText;
            while (true)
            {
                // Each page is cut at the last space before the limit and gets "..." appended, so
                // a shown page can run three characters past the limit. The rest resumes after
                // that space. With no space there, as in languages written without spaces, the page
                // is cut at the limit itself.
                if (restString.Length > MaxTextLength)
                {
                    string txtPart = restString.Remove(MaxTextLength);
                    int lastSpace = txtPart.LastIndexOf(" ");
                    DialogParts.Add((lastSpace < 0 ? txtPart : txtPart.Remove(lastSpace)) + "...");
                    restString = restString.Substring(lastSpace < 0 ? MaxTextLength : lastSpace + 1);
                }
                else
                {
                    DialogParts.Add(restString);
                    break;
                }
            }
        }
        // The end event name is stored after activation; NextClick only reads it later.
        SetDialogText();
        gameObject.SetActive(true);
        EndEventName = endEventName;
    }

    protected virtual void SetDialogText()
    {
        TextField.text = DialogParts[CurrentPartIndex];
    }

    public virtual void NextClick()
    {
        if (CurrentPartIndex >= DialogParts.Count - 1)
        {
            gameObject.SetActive(false);
            // Only names longer than one character fire an event, so the default empty name ends
            // silently.
            if (EndEventName.Length > 1)
            {
                EventsManager.LogEvent(EndEventName);
            }
        }
        else
        {
            CurrentPartIndex++;
            SetDialogText();
        }
    }
}
