/// <summary>A box with a header and a message, e.g. for an error; it stays open until closed.</summary>
public class GUIWindowMessageBox : GUIWindow
{
	public static string ID = "msgBox";

	public string header = string.Empty;

	public string message = string.Empty;

	public GUIWindowMessageBox() : base(ID, 400, 200, true)
	{
	}
}
