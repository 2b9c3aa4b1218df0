using System.IO;
using UnityEngine;

/// <summary>The text dialog's caller here (nothing in the game derives from it): shows Notes.txt; OK writes to the log that the notes were read.</summary>
public class TextFileWindow : GUIWindowTextInfo
{
	protected override void loadTextFile()
	{
		textAsset = new TextAsset(File.ReadAllText(Path.Combine(Application.dataPath, "Notes.txt")));
	}

	protected override void onOkClicked()
	{
		Log.Out("Notes read");
	}
}
