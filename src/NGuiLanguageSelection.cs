/*
 * Fills a UIPopupList with Localization's known languages and preselects the current one. It then
 * sets Localization.language whenever the user picks another entry.
 */
using UnityEngine;

public class NGuiLanguageSelection : MonoBehaviour
{
    private UIPopupList _list;

    protected void Start()
    {
        _list = GetComponent<UIPopupList>();
        InitLanguages();
        EventDelegate.Add(_list.onChange, OnLanguageSelection);
    }

    private void InitLanguages()
    {
        // With no known languages, the popup keeps whatever items it already had.
        if (Localization.knownLanguages != null)
        {
            _list.items.Clear();
            for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
            {
                _list.items.Add(Localization.knownLanguages[i]);
            }

            _list.value = Localization.language;
        }
    }

    protected void OnLanguageSelection()
    {
        // Reads UIPopupList.current, the list that raised the change, rather than _list.
        Localization.language = UIPopupList.current.value;
    }
}
