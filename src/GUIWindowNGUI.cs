using UnityEngine;

/// <summary>
/// Adapts an NGUI window to the GUIWindow system. The window's id is the enum value's name with an
/// empty Rect, and opening or closing it shows or hides the matching NGUI window through
/// NGUIWindowManager.
/// </summary>
public class GUIWindowNGUI: GUIWindow
{
    #region Members
    protected EnumNGUIWindow nguiEnum;
    #endregion

    public GUIWindowNGUI(EnumNGUIWindow _nguiEnum)
        :base(_nguiEnum.ToString(), new Rect())       
    {
        nguiEnum = _nguiEnum;        
    }

    public GUIWindowNGUI(EnumNGUIWindow _nguiEnum, bool _bDrawBackground)
        : base(_nguiEnum.ToString(), new Rect(), _bDrawBackground)
    {
        nguiEnum = _nguiEnum;
    }
    #region Public
    public override void OnOpen()
    {
        NGUIWindowManager.Instance.Open(nguiEnum);
    }
    public override void OnClose()
    {
        NGUIWindowManager.Instance.Close(nguiEnum);   
    }
    #endregion
}
