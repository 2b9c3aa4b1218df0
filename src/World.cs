using System.Collections.Generic;
using UnityEngine;

/// <summary>The loaded world; GameManager.World is null while none is loaded (in the menus).</summary>
public class World
{
	public readonly AudioManager audioManager = new AudioManager();

	private readonly EntityPlayer localPlayer;

	private readonly Dictionary<Vector3i, BlockValue> blocks = new Dictionary<Vector3i, BlockValue>();

	private readonly Dictionary<Vector3i, TileEntity> tileEntities = new Dictionary<Vector3i, TileEntity>();

	/// <summary>A new world with the local player in it, made as Data/Config/player.xml describes, and its blocks (world.xml).</summary>
	public World()
	{
		localPlayer = new GameObject("Player").AddComponent<EntityPlayer>();
		new GameObject("Avatar").AddComponent<UMA.UMAData>().transform.SetParent(localPlayer.transform, false);
		localPlayer.emodel = localPlayer.gameObject.AddComponent<EModelUMA>();
		WorldStaticData.LoadPlayer(localPlayer);
		localPlayer.gameObject.AddComponent<PlayerMoveController>();
		WorldStaticData.LoadBlocks(this);
	}

	/// <summary>The block at the position; air where none was placed.</summary>
	public BlockValue GetBlock(Vector3i _pos)
	{
		blocks.TryGetValue(_pos, out BlockValue blockValue);
		return blockValue;
	}

	/// <summary>Places a block; a forge gets its tile entity.</summary>
	public void SetBlock(Vector3i _pos, BlockValue _blockValue)
	{
		blocks[_pos] = _blockValue;
		if (Block.list[_blockValue.type].Class == "Forge")
		{
			tileEntities[_pos] = new TileEntityForge(0, _pos);
		}
	}

	public TileEntity GetTileEntity(int _clrIdx, Vector3i _pos)
	{
		tileEntities.TryGetValue(_pos, out TileEntity te);
		return te;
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
