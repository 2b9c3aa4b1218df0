using System.Collections.Generic;
using UnityEngine;

/// <summary>The loaded world; GameManager.World is null while none is loaded (in the menus).</summary>
public class World
{
	public readonly AudioManager audioManager = new AudioManager();

	private readonly EntityPlayer localPlayer;

	public int Seed;

	public bool bEditorMode;

	public ChunkCache ChunkCache = new ChunkCache();

	public WorldBiomes Biomes = new WorldBiomes();

	private ChunkProviderGenerateWorld chunkProvider;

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

	/// <summary>The chunk at the chunk position, made by the world generator's chunk provider the first time it is asked for.</summary>
	public Chunk GetChunkSync(int _x, int _z)
	{
		chunkProvider ??= new ChunkProviderGenerateWorld(this, RandomWorldGenerator.Instance);
		return chunkProvider.GetChunk(_x, _z);
	}

	/// <summary>The block at a world position: a block placed in the world (world.xml), else the made chunk's; air where neither is.</summary>
	public BlockValue GetBlock(Vector3i _pos)
	{
		if (blocks.TryGetValue(_pos, out BlockValue blockValue))
		{
			return blockValue;
		}
		Chunk chunk = ChunkCache.GetChunkSync(_pos.x >> 4, _pos.z >> 4);
		return chunk == null || _pos.y < 0 || _pos.y > 255 ? BlockValue.Air : chunk.GetBlock(toBlockXZ(_pos.x), _pos.y, toBlockXZ(_pos.z));
	}

	/// <summary>A world x or z inside its chunk.</summary>
	public static int toBlockXZ(int _v)
	{
		return _v & 15;
	}

	/// <summary>A world position inside its chunk.</summary>
	public static Vector3i toBlock(int _x, int _y, int _z)
	{
		return new Vector3i(_x & 15, _y, _z & 15);
	}
}
