/*
 * Base for windows that show a text asset in a scrolling area with a confirm button. Subclasses
 * load the asset, act on confirm and may add another button to the same row, and all of them share
 * the id GUIWindowTextInfo.
 */
using UnityEngine;


public abstract class GUIWindowTextInfo : GUIWindow
{
    #region Members
    protected TextAsset textAsset;
    protected Vector2 scrollPosition;
    #endregion

    #region Protected
    public GUIWindowTextInfo()
        : base(typeof(GUIWindowTextInfo).Name, 600, 450, true)
    {
        // This abstract call runs the subclass override before the subclass constructor body, so
        // that override cannot rely on fields the subclass constructor sets.
        loadTextFile();
    }

    protected abstract void loadTextFile();
    protected virtual void onGUIOtherButton()
    {
    }
    protected abstract void onOkClicked();
    #endregion

    #region Public
    public override void OnGUI(bool _inputActive)
    {
        base.OnGUI(_inputActive);

        GUI.skin.textArea.wordWrap = false;
        GUI.skin.textArea.fontSize = 10;

        GUILayout.Space(20);
        GUILayout.BeginVertical();

        GUILayout.BeginHorizontal();
        GUILayout.Space(20);
        scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(560), GUILayout.Height(370));
        // textAsset must have been set by loadTextFile, as its text is read on every GUI pass.
        GUILayout.Label(textAsset.text, GUILayout.ExpandHeight(true));
        GUILayout.EndScrollView();
        GUILayout.EndHorizontal();

        GUILayout.Space(10);

        GUILayout.BeginHorizontal();
        GUILayout.Space(20);
        if (GUILayoutButton("确定"))
        {
            // The window is closed before onOkClicked runs, so the callback sees it already
            // closed.
            windowManager.Close(this);
            onOkClicked();
        }

        GUILayout.Space(10);
        onGUIOtherButton();

        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }
    #endregion Public
}
