using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A 16 by 256 by 16 column of the world at chunk position X, Z: its blocks, densities, heights,
/// terrain normals, biomes, where decorations may go and the entity spawners placed in it.
/// </summary>
public class Chunk
{
	public int X;

	public int Z;

	private readonly BlockValue[] blocks = new BlockValue[16 * 256 * 16];

	private readonly sbyte[] densities = new sbyte[16 * 256 * 16];

	/// <summary>A new chunk is all air.</summary>
	public Chunk()
	{
		System.Array.Fill(densities, MarchingCubes.DensityAir);
	}

	private readonly byte[] terrainHeights = new byte[256];

	private readonly byte[] heights = new byte[256];

	private readonly Vector3[] terrainNormals = new Vector3[256];

	private readonly byte[] biomeIds = new byte[256];

	private readonly EnumDecoAllowed[] decoAllowed = new EnumDecoAllowed[256];

	private readonly List<EntitySpawner> entitySpawners = new List<EntitySpawner>();

	private static int Index(int _x, int _y, int _z) => (_y * 16 + _z) * 16 + _x;

	public Vector3i GetWorldPos()
	{
		return new Vector3i(X * 16, 0, Z * 16);
	}

	public int GetBlockWorldPosX(int _x) => X * 16 + _x;

	public int GetBlockWorldPosZ(int _z) => Z * 16 + _z;

	/// <summary>A block position in this chunk as a world position.</summary>
	public Vector3i ToWorldPos(Vector3i _localPos) => _localPos + GetWorldPos();

	public BlockValue GetBlock(int _x, int _y, int _z) => blocks[Index(_x, _y, _z)];

	/// <summary>Sets a block as the world does; returns the block that was there.</summary>
	public BlockValue SetBlock(World _world, int _x, int _y, int _z, BlockValue _blockValue)
	{
		return SetBlockRaw(_x, _y, _z, _blockValue);
	}

	/// <summary>Sets a block; returns the block that was there.</summary>
	public BlockValue SetBlockRaw(int _x, int _y, int _z, BlockValue _blockValue)
	{
		BlockValue old = blocks[Index(_x, _y, _z)];
		blocks[Index(_x, _y, _z)] = _blockValue;
		return old;
	}

	public sbyte GetDensity(int _x, int _y, int _z) => densities[Index(_x, _y, _z)];

	/// <summary>Sets a density; returns the one that was there.</summary>
	public sbyte SetDensity(int _x, int _y, int _z, sbyte _density)
	{
		sbyte old = densities[Index(_x, _y, _z)];
		densities[Index(_x, _y, _z)] = _density;
		return old;
	}

	public byte GetTerrainHeight(int _x, int _z) => terrainHeights[_x + _z * 16];

	public void SetTerrainHeight(int _x, int _z, byte _height) => terrainHeights[_x + _z * 16] = _height;

	public byte GetHeight(int _x, int _z) => heights[_x + _z * 16];

	public void SetHeight(int _x, int _z, byte _height) => heights[_x + _z * 16] = _height;

	public byte GetBiomeId(int _x, int _z) => biomeIds[_x + _z * 16];

	public void SetBiomeId(int _x, int _z, byte _biomeId) => biomeIds[_x + _z * 16] = _biomeId;

	/// <summary>The terrain's normal at a column, as the terrain generator gave it.</summary>
	public Vector3 GetTerrainNormal(int _x, int _z) => terrainNormals[_x + _z * 16];

	public void SetTerrainNormal(int _x, int _z, Vector3 _normal) => terrainNormals[_x + _z * 16] = _normal;

	public EnumDecoAllowed GetDecoAllowedAt(int _x, int _z) => decoAllowed[_x + _z * 16];

	public void SetDecoAllowedAt(int _x, int _z, EnumDecoAllowed _decoAllowed) => decoAllowed[_x + _z * 16] = _decoAllowed;

	public List<EntitySpawner> GetEntitySpawners() => entitySpawners;

	public override string ToString() => "Chunk(" + X + ", " + Z + ")";
}
