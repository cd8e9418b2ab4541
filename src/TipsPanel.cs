/*
 * Shows or hides a tip line. Hiding with the default argument clears the field to an empty string.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipsPanel : MonoBehaviour
{
    [SerializeField]
    private Text _tipTextField;

    public void ShowTip(bool show, string tipText = "")
    {
        gameObject.SetActive(show);
        _tipTextField.text = tipText;
    }
}
