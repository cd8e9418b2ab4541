/*
 * Modal title-and-body window that stops time while shown. Hide sets the time scale to 1
 * regardless of what it was before ShowText.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextWindow : MonoBehaviour
{
    [SerializeField]
    private Text _titleTextField;
    [SerializeField]
    private Text _mainTextField;

    public void ShowText(string titleText, string mainText)
    {
        Time.timeScale = 0;
        gameObject.SetActive(true);
        _titleTextField.text = titleText;
        _mainTextField.text = mainText;
    }

    public void Hide()
    {
        Time.timeScale = 1;
        gameObject.SetActive(false);
    }
}
