/*
 * Loads localized strings from a JSON resource once, in the static constructor on first use. It
 * returns the Russian text when the system language is Russian and the English text otherwise.
 */
using UnityEngine;
using System.Linq;

public static class LocalizationManager
{
    private static LocalizationData _data;

    static LocalizationManager()
    {
        // Needs a TextAsset named LocalizationData under a Resources folder whose JSON root holds
        // a LocalizationItems array.
        TextAsset data = Resources.Load<TextAsset>("LocalizationData");
        _data = JsonUtility.FromJson<LocalizationData>(data.text);
    }

    public static string GetText(string itemName)
    {
        TextItem text = _data.GetLocalizationItem(itemName);

        return Application.systemLanguage == SystemLanguage.Russian ? text.RuText : text.EnText;
    }
}

[System.Serializable]
public class TextItem
{
    public string Name;
    public string EnText;
    public string RuText;

    public TextItem(string name, string en, string ru)
    {
        Name = name;
        EnText = en;
        RuText = ru;
    }
}

[System.Serializable]
public class LocalizationData
{
    public TextItem[] LocalizationItems;

    public TextItem GetLocalizationItem(string itemName)
    {
        // First throws InvalidOperationException when no item has the name; with duplicate names
        // the earliest entry wins.
        return LocalizationItems.First(i => i.Name == itemName);
    }
}
