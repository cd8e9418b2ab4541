/*
 * Sets a single text field and activates the panel. Hide deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextPanel : MonoBehaviour
{
    [SerializeField]
    private Text _textField;

    public void Show(string text)
    {
        _textField.text = text;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
