using UnityEngine;

/// <summary>The loaded world; GameManager.World is null while none is loaded (in the menus).</summary>
public class World
{
	public readonly AudioManager audioManager = new AudioManager();

	private readonly EntityPlayer localPlayer;

	/// <summary>A new world with the local player in it, made as Data/Config/player.xml describes.</summary>
	public World()
	{
		localPlayer = new GameObject("Player").AddComponent<EntityPlayer>();
		WorldStaticData.LoadPlayer(localPlayer);
	}

	public EntityPlayer GetLocalPlayer()
	{
		return localPlayer;
	}

	public int GetLocalPlayerId()
	{
		return localPlayer.entityId;
	}

	/// <summary>Removes the world's objects, when the game ends.</summary>
	public void Cleanup()
	{
		Object.Destroy(localPlayer.gameObject);
	}
}
