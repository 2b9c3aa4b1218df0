using UnityEngine;

public partial class MonoGameBrowserServerRow
{
	/// <summary>Shows the server again once its details have arrived into gameServerInfo.</summary>
	protected void ShowDetailedInfo()
	{
		SetGameInfo(gameServerInfo);
	}

	/// <summary>Shows the row's parts; the background stays as it is.</summary>
	protected void EnableChildren()
	{
		SetChildrenActive(true);
	}

	protected void DisableChildren()
	{
		SetChildrenActive(false);
	}

	private void SetChildrenActive(bool _active)
	{
		foreach (Transform child in transform)
		{
			if (child.name != "Background")
			{
				child.gameObject.SetActive(_active);
			}
		}
	}
}
