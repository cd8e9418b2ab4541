/*
 * Sets the Text component on the same object to the localized string for the inspector item name
 * at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextLocalization : MonoBehaviour
{
    [SerializeField]
    private string _itemName;

    private Text _textUI;

    void Start()
    {
        _textUI = GetComponent<Text>();
        _textUI.text = LocalizationManager.GetText(_itemName);
    }
}
