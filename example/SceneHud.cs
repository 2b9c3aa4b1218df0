using UnityEngine;

/// <summary>The HUD's and the editor windows' part of the scene: what their prefabs and the project's assets give.</summary>
public static partial class Scene
{
	private static void SetUpHud()
	{
		Resources.Folders["Skins"] = new[] { "skin0", "skin1", "skin2" };
		GameManager.Instance.windowManager.Add(new TextFileWindow());
	}
}
