/*
 * Star icon inside a server row that asks an ancestor to add or remove that row's server as a
 * favourite. The choice depends on the server's current favourite flag.
 */
using UnityEngine;

public class MonoGameBrowserFavoritesIcon : MonoBehaviour {

	public MonoGameBrowserServerRow serverRowController;

	UITexture texture;

	protected void Awake()
	{
		// The icon must sit exactly two levels below the row object for this lookup to find it.
		this.serverRowController =	this.transform.parent.parent.gameObject.GetComponent<MonoGameBrowserServerRow>();
	}

	protected void OnClick()
	{
		this.texture = this.GetComponent<UITexture>();
		if (serverRowController.gameServerInfo.IsFavorite)
		{
			base.gameObject.SendMessageUpwards("RemoveFavorite", serverRowController.gameServerInfo);
		}
		else {
			base.gameObject.SendMessageUpwards("SaveServerAsFavorite", serverRowController.gameServerInfo);
		}
	}

}
