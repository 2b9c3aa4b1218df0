/*
 * Plain data for one list row: its text, color, alignment, a free-form userData tag and a UILabel
 * reference that may be unset. The two-argument constructor aligns left, and ToArray turns strings
 * into white, left-aligned rows. OnGameObjectCreated is an empty virtual hook.
 */
using UnityEngine;

public class NGuiListItem
{
    public string text;
    public Color color;
    public object userData;
    public NGUIText.Alignment alignment;

    public UILabel uiLabel;

    public NGuiListItem(string _text, Color _color, NGUIText.Alignment _alignment)
    {
        this.text = _text;
        this.color = _color;
        this.alignment = _alignment;
    }

    public NGuiListItem(string _text, Color _color)
    {
        this.text = _text;
        this.color = _color;
        this.alignment = NGUIText.Alignment.Left;
    }

    public virtual void OnGameObjectCreated(GameObject _listItemGO)
    {
    }

    public override string ToString()
    {
        return text;
    }

    public static NGuiListItem[] ToArray(string[] _list)
    {
        NGuiListItem[] listItem = new NGuiListItem[_list.Length];
        for (int i = 0; i < _list.Length; i++)
        {
            listItem[i] = new NGuiListItem(_list[i], Color.white);
        }
        return listItem;
    }
}
