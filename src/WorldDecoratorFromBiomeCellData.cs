/*
 * Decorates a chunk after its terrain exists by placing cave prefabs, surface prefabs, single
 * decoration blocks, path and river surfaces and lot markings, using biome data from an
 * IBiomeProvider and per-column hub cells from RandomWorldGenerator. DecorateChunkOverlapping is
 * the entry point. It seeds chunkRnd from the chunk position and fills a 17x17 cache of biomes and
 * sub-biome indexes that reaches one block into the +X, +Z and diagonal neighbours. For each of
 * the 16x16 columns it then runs the lot check, the path pass, the prefab pass and the raw block
 * pass, in that order. Earlier passes write deco-allowed flags that later passes read, and all
 * passes share chunkRnd, so changing the number of draws changes every later result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Its fields are shared scratch state that each DecorateChunkOverlapping call overwrites before
/// the passes read them.
/// </summary>
public class WorldDecoratorFromBiomeCellData : IWorldDecorator
{
	private IBiomeProvider biomeProvider;

	private DynamicPrefabDecorator prefabDecorator;

	/// <summary>
	/// Seeded from the chunk's X and Z and the seed, so a chunk decorates the same way for the same
	/// seed as long as the draws happen in the same order.
	/// </summary>
	private System.Random chunkRnd;

	private Dictionary<uint, List<ushort>> rnds = new Dictionary<uint, List<ushort>>();

	/// <summary>
	/// Biome of each column in a 17x17 grid, indexed i + j * 17 with i along X and j along Z; index
	/// 16 on either axis lies in a neighbour chunk. Example: i=3, j=2 is entry 37.
	/// </summary>
	private BiomeDefinition[] biomeDefinitions = new BiomeDefinition[289];

	/// <summary>
	/// Sub-biome index for the same 17x17 grid; a value above -1 selects an entry of the biome's
	/// subbiomes list, anything else keeps the main biome.
	/// </summary>
	private int[] subBiomeIndexes = new int[289];

	/// <summary>
	/// A null prefab decorator is accepted and turns the prefab pass off.
	/// </summary>
	public WorldDecoratorFromBiomeCellData(IBiomeProvider _biomeProvider, DynamicPrefabDecorator _prefabDecorator)
	{
		this.biomeProvider = _biomeProvider;
		this.prefabDecorator = _prefabDecorator;
	}

	/// <summary>
	/// The three extra chunks are the +X, +Z and +X+Z neighbours; if any is null the method only
	/// logs a warning and decorates nothing.
	/// </summary>
	public void DecorateChunkOverlapping(World _world, Chunk _chunk, Chunk cXp1Z, Chunk cXZp1, Chunk cXp1Zp1, int seed)
	{
		Chunk chunk = _chunk;
		// Seeding happens before the null check, so chunkRnd is reset to the position-based
		// sequence on every call.
		this.chunkRnd = Utils.RandomFromSeedOnPos(_chunk.X, _chunk.Z, seed);
		if (cXp1Z == null || cXZp1 == null || cXp1Zp1 == null)
		{
			Log.Warning("Adjacent chunk missing on decoration " + _chunk);
		}
		else
		{
			int blockWorldPosX = _chunk.GetBlockWorldPosX(0);
			int blockWorldPosZ = _chunk.GetBlockWorldPosZ(0);
			// The extra row and column give later passes biome and sub-biome data one block past
			// the chunk edge.
			for (int i = 0; i < 17; i++)
			{
				for (int j = 0; j < 17; j++)
				{
					float biomeIntensity;
					BiomeDefinition biomeAt = this.biomeProvider.GetBiomeAt(blockWorldPosX + i, blockWorldPosZ + j, out biomeIntensity);
					this.biomeDefinitions[i + j * 17] = biomeAt;
					Chunk chunk2 = _chunk;
					// Chooses the chunk that owns the column for the terrain height read. Example:
					// i=16, j=5 reads from cXp1Z, and i=16, j=16 from cXp1Zp1.
					if (i < 16 && j < 16)
					{
						chunk2 = _chunk;
					}
					else if (i >= 16 && j < 16)
					{
						chunk2 = cXp1Z;
					}
					else if (i < 16 && j >= 16)
					{
						chunk2 = cXZp1;
					}
					else
					{
						chunk2 = cXp1Zp1;
					}
					int subBiomeIdxAt = this.biomeProvider.GetSubBiomeIdxAt(biomeAt, blockWorldPosX + i, (int)chunk2.GetTerrainHeight(World.toBlockXZ(i), World.toBlockXZ(j)), blockWorldPosZ + j, biomeIntensity);
					this.subBiomeIndexes[i + j * 17] = subBiomeIdxAt;
				}
			}
			MicroStopwatch microStopwatch = new MicroStopwatch(true);
			for (int k = 0; k < 16; k++)
			{
				for (int l = 0; l < 16; l++)
				{
					// The hub cell is looked up per column and handed to every pass; the lot and
					// path passes return early when it is null.
					HubCell biomeCellByWorldPos = RandomWorldGenerator.Instance.GetBiomeCellByWorldPos(_world.Seed, (float)(blockWorldPosX + k), (float)(blockWorldPosZ + l), true);
					BiomeDefinition biomeDefinition = this.biomeDefinitions[k + l * 17];
					// Columns with no biome get no lot, path, prefab or block decoration.
					if (!(biomeDefinition == null))
					{
						// Lot and path checks run first because they lower the column flag to
						// NoBigOnlySmall or NoBigNoSmall, which the prefab pass (needs Everything)
						// and the raw pass then respect.
						this.DecorationCheckLotAllowed(_world, _chunk, blockWorldPosX, blockWorldPosZ, k, l, biomeCellByWorldPos);
						this.DecorationCheckPaths(_world, _chunk, cXp1Z, cXZp1, cXp1Zp1, blockWorldPosX, blockWorldPosZ, k, l, biomeCellByWorldPos);
						this.DecorateCheckDynamicPrefabs(_world, _chunk, cXp1Z, cXZp1, cXp1Zp1, chunk, blockWorldPosX, blockWorldPosZ, k, l, biomeDefinition, biomeCellByWorldPos);
						this.DecorateRaw(_world, _chunk, cXp1Z, cXZp1, cXp1Zp1, blockWorldPosX, blockWorldPosZ, k, l, biomeDefinition, biomeCellByWorldPos);
					}
				}
			}
		}
	}

	/// <summary>
	/// Places prefabs for one column. When the hub cell has caves and the column's world X and Z
	/// are both multiples of 4, it first places cave prefabs at cave edges. It then tries at most
	/// one surface prefab picked from the biome or sub-biome list. Nothing happens unless the
	/// column flag is still Everything.
	/// </summary>
	private void DecorateCheckDynamicPrefabs(World world, Chunk _chunk, Chunk cXp1Z, Chunk cXZp1, Chunk cXp1Zp1, Chunk _startChunk, int blockX, int blockZ, int offsetX, int offsetZ, BiomeDefinition biomeDefinition, HubCell cell)
	{
		if (this.prefabDecorator == null)
		{
			return;
		}
		EnumDecoAllowed decoAllowedAt = _chunk.GetDecoAllowedAt(offsetX, offsetZ);
		if (decoAllowedAt != EnumDecoAllowed.Everything)
		{
			return;
		}
		int worldX = _chunk.GetBlockWorldPosX(offsetX);
		int worldZ = _chunk.GetBlockWorldPosZ(offsetZ);
		int groundY = (int)_chunk.GetTerrainHeight(offsetX, offsetZ) + 1;
		// Cave scanning runs on a 4-block lattice only. Example: world position (8, 12) is
		// scanned, (9, 12) is not.
		if (cell.currentCaves.Count > 0 && worldX % 4 == 0 && worldZ % 4 == 0)
		{
			CaveMap caveGenerationMap = TerrainFromBiomeCellData.caveGenerationMap;
			BiomeDefinition caveBiomeDefinition = RandomWorldGenerator.Instance.BiomeDefinitions[13];
			// One cave prefab entry, taken from the biome definition at index 13, is chosen per
			// scanned column before scanning; a chunkRnd draw happens only if its list is
			// non-empty.
			BiomePrefabDecoration biomePrefabDecoration = (caveBiomeDefinition.m_DecoPrefabs.Count <= 0) ? null : caveBiomeDefinition.m_DecoPrefabs[this.chunkRnd.Next(caveBiomeDefinition.m_DecoPrefabs.Count)];
			List<int> caveEdgeYs = new List<int>();
			for (int i = 0; i < cell.currentCaves.Count; i++)
			{
				HubCell.CaveBounds caveBounds = cell.currentCaves[i];
				// Scans from centre minus radius, clamped to 2, up to but not including centre
				// plus radius, so j - 1 is at least 1. Example: centre y 10 and radius 12 give
				// fromY -2, clamped to 2, scanning 2 to 21.
				int fromY = (int)caveBounds.Center3D.y - (int)caveBounds.Radius;
				if (fromY < 2)
				{
					fromY = 2;
				}
				for (int j = fromY; j < (int)caveBounds.Center3D.y + (int)caveBounds.Radius; j++)
				{
					float below = caveGenerationMap.GetValue(worldX, j - 1, worldZ);
					float here = caveGenerationMap.GetValue(worldX, j, worldZ);
					float above = caveGenerationMap.GetValue(worldX, j + 1, worldZ);
					// An edge is a y whose cave map value is below the threshold while the value
					// above or below is at or over it; overlapping caves can add the same y more
					// than once.
					if (here < CaveMap.Threshold && (below >= CaveMap.Threshold || above >= CaveMap.Threshold))
					{
						caveEdgeYs.Add(j);
					}
				}
			}
			if (biomePrefabDecoration != null)
			{
				for (int k = 0; k < caveEdgeYs.Count; k++)
				{
					int y = caveEdgeYs[k];
					// Keeps y within 2 to 254 so the reads at y - 1 and y + 1 below stay in range.
					if (y >= 2 && y <= 254)
					{
						// DecorateChunkOverlapping passes the same chunk as both _chunk and
						// _startChunk.
						if (_startChunk.GetBlock(offsetX, y, offsetZ).Equals(BlockValue.Air))
						{
							// Each air edge draws one chunkRnd value against m_Prob before the
							// air-above and solid, non-water floor tests.
							if (this.chunkRnd.NextDouble() < (double)biomePrefabDecoration.m_Prob)
							{
								BlockValue caveBlockAbove = _startChunk.GetBlock(offsetX, y + 1, offsetZ);
								BlockValue caveFloorBlock = _startChunk.GetBlock(offsetX, y - 1, offsetZ);
								if (caveBlockAbove.Equals(BlockValue.Air))
								{
									if (!caveFloorBlock.Equals(BlockValue.Air))
									{
										if (!caveFloorBlock.Equals(Block.GetBlockValue("water")))
										{
											Prefab prefab = this.prefabDecorator.GetPrefab(biomePrefabDecoration.m_sPrefabName);
											if (prefab == null)
											{
												Log.Error("Prefab with name '" + biomePrefabDecoration.m_sPrefabName + "' not found!");
												// A missing prefab logs once and ends the cave loop,
												// since every remaining edge would ask for the same
												// name.
												break;
											}
											prefab.CopyBlocksIntoChunk(world, _chunk, new Vector3i(worldX, y, worldZ), this.chunkRnd, true);
											// A prefab with a static spawner trigger adds a
											// spawner one block above the placement, marked as a
											// cave spawn.
											if (prefab.StaticSpawnerTrigger > 0)
											{
												EntitySpawner entitySpawner = new EntitySpawner(prefab.StaticSpawnerClass, new Vector3i(worldX, y + 1, worldZ), prefab.StaticSpawnerSize, prefab.StaticSpawnerTrigger);
												entitySpawner.bCaveSpawn = true;
												_chunk.GetEntitySpawners().Add(entitySpawner);
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		// The surface pass switches to the sub-biome when the cached index is above -1.
		int subBiomeIdx = this.subBiomeIndexes[offsetX + offsetZ * 17];
		if (subBiomeIdx > -1)
		{
			biomeDefinition = biomeDefinition.subbiomes[subBiomeIdx];
		}
		BiomePrefabDecoration biomePrefabDecoration2 = (biomeDefinition.m_DecoPrefabs.Count <= 0) ? null : biomeDefinition.m_DecoPrefabs[this.chunkRnd.Next(biomeDefinition.m_DecoPrefabs.Count)];
		// Keeps the pick only when m_Prob is at least the draw. Example: m_Prob 0.25 and a draw of
		// 0.4 returns here.
		if (biomePrefabDecoration2 == null || (double)biomePrefabDecoration2.m_Prob < this.chunkRnd.NextDouble())
		{
			return;
		}
		PrefabModelDecorator prefabModelDecorator = null;
		Prefab prefab2 = this.prefabDecorator.GetPrefab(biomePrefabDecoration2.m_sPrefabName);
		if (prefab2 == null)
		{
			Log.Error("Prefab with name '" + biomePrefabDecoration2.m_sPrefabName + "' not found!");
			return;
		}
		prefabModelDecorator = new PrefabModelDecorator(prefab2, 1);
		Vector3i size = prefabModelDecorator.GetSize();
		// Rejects prefabs whose half-size from this column reaches the chunk edge. Example:
		// offsetX 10 and size.x 12 give 10 + 6 = 16, so the prefab is skipped.
		if (offsetX + size.x / 2 >= 16 || offsetZ + size.z / 2 >= 16)
		{
			return;
		}
		bool footprintAllowed = true;
		// Every footprint column is checked, including those in neighbour chunks; any flag other
		// than Everything or NoBigOnlySmall rejects the prefab.
		for (int l = 0; l < size.x; l++)
		{
			for (int m = 0; m < size.z; m++)
			{
				Chunk chunk = _chunk;
				int footX = offsetX + l;
				int footZ = offsetZ + m;
				if (footX < 16 && footZ < 16)
				{
					chunk = _chunk;
				}
				else if (footX >= 16 && footZ < 16)
				{
					chunk = cXp1Z;
				}
				else if (footX < 16 && footZ >= 16)
				{
					chunk = cXZp1;
				}
				else
				{
					chunk = cXp1Zp1;
				}
				switch (chunk.GetDecoAllowedAt(World.toBlockXZ(worldX + l), World.toBlockXZ(worldZ + m)))
				{
				default:
					footprintAllowed = false;
					break;
				case EnumDecoAllowed.Everything:
				case EnumDecoAllowed.NoBigOnlySmall:
					break;
				}
			}
		}
		if (!footprintAllowed)
		{
			return;
		}
		// Ground height comes from the footprint centre, while the air and ground tests below read
		// the origin column at that height.
		groundY = (int)_chunk.GetTerrainHeight(offsetX + size.x / 2, offsetZ + size.z / 2) + 1;
		BlockValue blockAbove = _chunk.GetBlock(offsetX, groundY + 1, offsetZ);
		BlockValue groundBlock = _chunk.GetBlock(offsetX, groundY - 1, offsetZ);
		if (!blockAbove.Equals(BlockValue.Air))
		{
			return;
		}
		if (groundBlock.Equals(BlockValue.Air) || groundBlock.Equals(Block.GetBlockValue("water")))
		{
			return;
		}
		// The placement is dropped unless BlockTools.IsCubeBorderEmpty accepts a box of the
		// prefab's size starting one block above ground.
		if (!BlockTools.IsCubeBorderEmpty(world, new Vector3i(worldX, groundY + 1, worldZ), prefabModelDecorator.GetSize()))
		{
			return;
		}
		// Places only while iPlaceCount is above zero, and uses up one count.
		if (prefabModelDecorator.iPlaceCount > 0)
		{
			prefabModelDecorator.iPlaceCount--;
			// Draws 0 to 3 RotateY calls; PrepareRotate runs only when at least one will be
			// applied.
			int rotations = this.chunkRnd.Next(0, 4);
			if (rotations != 0)
			{
				prefabModelDecorator.PrepareRotate();
			}
			for (int n = 0; n < rotations; n++)
			{
				prefabModelDecorator.RotateY();
			}
			// Copies at ground plus the prefab's yOffset, then snaps terrain around the unshifted
			// ground position.
			prefabModelDecorator.CopyIntoWorldLocal(world, _chunk, new Vector3i(worldX, groundY + prefabModelDecorator.prefab.yOffset, worldZ));
			prefabModelDecorator.prefab.SnapTerrainToArea(world.ChunkCache, new Vector3i(worldX, groundY, worldZ));
		}
	}

	/// <summary>
	/// Places decoration blocks in one column. With caves in the hub cell, candidate heights are
	/// air blocks below the surface, tagged with biome definition 13 or 14, plus the surface itself
	/// with the column's biome. Without caves, only the surface above non-air, non-water ground is
	/// a candidate. For each candidate, the biome or sub-biome deco blocks are tried in list order
	/// until one is placed.
	/// </summary>
	private void DecorateRaw(World world, Chunk _chunk, Chunk cXp1Z, Chunk cXZp1, Chunk cXp1Zp1, int blockX, int blockZ, int x, int z, BiomeDefinition biomeDefinition, HubCell cell)
	{
		Chunk chunk = _chunk;
		// The first block above the ground: the terrain height is the top solid block.
		int decoY = chunk.GetTerrainHeight(x, z) + 1;
		// Parallel lists: decoYs[n] is a height and decoBiomeIds[n] the index into
		// RandomWorldGenerator.Instance.BiomeDefinitions used for it.
		List<int> decoYs = new List<int>();
		List<byte> decoBiomeIds = new List<byte>();
		if (cell.currentCaves.Count > 0)
		{
			// Walks every y from 1 up to and including the surface height, looking at air blocks.
			for (int i = 1; i < decoY + 1; i++)
			{
				BlockValue blockHere = chunk.GetBlock(x, i, z);
				if (blockHere.Equals(BlockValue.Air))
				{
					BlockValue blockAbove = chunk.GetBlock(x, i + 1, z);
					BlockValue blockBelow = chunk.GetBlock(x, i - 1, z);
					int ceilingY = decoY;
					if (cell != null)
					{
						if (i < decoY)
						{
							// Below the surface, air with air above and solid, non-water ground
							// below is tagged 13; air with air below and a non-air block above is
							// tagged 14.
							if (blockAbove.Equals(BlockValue.Air) && !blockBelow.Equals(BlockValue.Air) && !blockBelow.Equals(Block.GetBlockValue("water")))
							{
								decoYs.Add(i);
								decoBiomeIds.Add(13);
							}
							else if (blockBelow.Equals(BlockValue.Air) && !blockAbove.Equals(BlockValue.Air))
							{
								decoYs.Add(i);
								decoBiomeIds.Add(14);
								ceilingY = i;
							}
						}
						else if (i == decoY && ceilingY == decoY)
						{
							// At the surface height itself, the column's own biome is used when
							// the block below is neither air nor water.
							BlockValue groundBlock = _chunk.GetBlock(x, i - 1, z);
							if (groundBlock.type != BlockValue.Air.type && groundBlock.type != Block.GetBlockValue("water").type)
							{
								decoYs.Add(i);
								decoBiomeIds.Add(biomeDefinition.m_Id);
							}
						}
					}
					else if (i == decoY && ceilingY == decoY)
					{
						BlockValue groundBlock = _chunk.GetBlock(x, i - 1, z);
						if (groundBlock.type != BlockValue.Air.type && groundBlock.type != Block.GetBlockValue("water").type)
						{
							decoYs.Add(i);
							decoBiomeIds.Add(biomeDefinition.m_Id);
							_chunk.SetDensity(x, i - 1, z, sbyte.MinValue);
						}
					}
					if (i > decoY)
					{
						if (ceilingY != decoY)
						{
							_chunk.SetHeight(x, z, (byte)ceilingY);
						}
					}
				}
			}
		}
		else
		{
			// groundType stays 0 when decoY is 0, so no block below y 0 is read.
			int groundType = 0;
			if (decoY > 0)
			{
				BlockValue groundBlock = _chunk.GetBlock(x, decoY - 1, z);
				groundType = groundBlock.type;
			}
			if (groundType != BlockValue.Air.type && groundType != Block.GetBlockValue("water").type)
			{
				decoYs.Add(decoY);
				decoBiomeIds.Add(biomeDefinition.m_Id);
			}
		}
		for (int j = 0; j < decoYs.Count; j++)
		{
			decoY = decoYs[j];
			biomeDefinition = RandomWorldGenerator.Instance.BiomeDefinitions[decoBiomeIds[j]];
			// Heights of 255 and up are skipped.
			if (decoY >= 255)
			{
				continue;
			}
			BlockValue blockHere = chunk.GetBlock(x, decoY, z);
			if (!blockHere.Equals(BlockValue.Air))
			{
				continue;
			}
			// The flag is read once per candidate; OnlySloped still allows blocks whose
			// CanDecorateOnSlopes is set.
			EnumDecoAllowed decoAllowedAt = chunk.GetDecoAllowedAt(x, z);
			if (decoAllowedAt != EnumDecoAllowed.Everything && decoAllowedAt != EnumDecoAllowed.NoBigOnlySmall && decoAllowedAt != EnumDecoAllowed.OnlySloped)
			{
				continue;
			}
			if (biomeDefinition == null)
			{
				continue;
			}
			int subBiomeIdx = this.subBiomeIndexes[x + z * 17];
			// The sub-biome is used only when its index lies inside the subbiomes list.
			if (subBiomeIdx > -1 && subBiomeIdx < biomeDefinition.subbiomes.Count)
			{
				biomeDefinition = biomeDefinition.subbiomes[subBiomeIdx];
			}
			int worldX = chunk.GetBlockWorldPosX(x);
			int worldZ = chunk.GetBlockWorldPosZ(z);
			for (int k = 0; k < biomeDefinition.m_DecoBlocks.Count; k++)
			{
				BlockValue decoBlockValue = biomeDefinition.m_DecoBlocks[k].m_BlockValue;
				Block decoBlock = Block.list[decoBlockValue.type];
				if (decoAllowedAt != EnumDecoAllowed.OnlySloped || decoBlock.CanDecorateOnSlopes)
				{
					// Plant blocks need a block below with a non-zero FertileLevel.
					if (!decoBlock.blockMaterial.IsPlant || Block.list[chunk.GetBlock(x, decoY - 1, z).type].blockMaterial.FertileLevel != 0)
					{
						// One chunkRnd draw for each block that passes the slope and plant tests;
						// it is drawn even if the footprint check later rejects the block.
						if (this.chunkRnd.NextDouble() < (double)biomeDefinition.m_DecoBlocks[k].m_Prob)
						{
							int bigDecorationRadius = decoBlock.BigDecorationRadius;
							int smallDecorationRadius = decoBlock.SmallDecorationRadius;
							// Footprint radius is the larger of the big and small radius; 0 means
							// a single-column block with no footprint test.
							int decoRadius = Utils.FastMax(bigDecorationRadius, smallDecorationRadius);
							if (decoRadius > 0)
							{
								// Only x + decoRadius must stay inside the chunk, while the
								// footprint spans x to x + 2 * decoRadius. Example: x 12 and
								// radius 3 pass (15), and the footprint reaches x 18 in cXp1Z.
								if (x + decoRadius >= 16 || z + decoRadius >= 16)
								{
									continue;
								}
								bool footprintAllowed = true;
								for (int l = -decoRadius; footprintAllowed && l <= decoRadius; l++)
								{
									for (int m = -decoRadius; footprintAllowed && m <= decoRadius; m++)
									{
										// The footprint is centred at x + decoRadius; coordinates
										// past 15 are moved into the neighbour chunk by
										// subtracting 16, so 18 becomes 2.
										int footX = x + decoRadius + l;
										int footZ = z + decoRadius + m;
										Chunk chunk2 = null;
										if (footX < 16 && footZ < 16)
										{
											chunk2 = _chunk;
										}
										else if (footX >= 16 && footZ < 16)
										{
											chunk2 = cXp1Z;
											footX -= 16;
										}
										else if (footX < 16 && footZ >= 16)
										{
											chunk2 = cXZp1;
											footZ -= 16;
										}
										else
										{
											chunk2 = cXp1Zp1;
											footX -= 16;
											footZ -= 16;
										}
										EnumDecoAllowed decoAllowedAt2 = chunk2.GetDecoAllowedAt(footX, footZ);
										// The outer ring, outside the small radius, accepts
										// Everything, OnlySloped and NoBigOnlySmall; the inner
										// square also accepts TooSteep.
										if (l < -smallDecorationRadius || l > smallDecorationRadius || m < -smallDecorationRadius || m > smallDecorationRadius)
										{
											if (decoAllowedAt2 != EnumDecoAllowed.Everything && decoAllowedAt2 != EnumDecoAllowed.OnlySloped && decoAllowedAt2 != EnumDecoAllowed.NoBigOnlySmall)
											{
												footprintAllowed = false;
												break;
											}
										}
										else if (decoAllowedAt2 != EnumDecoAllowed.Everything && decoAllowedAt2 != EnumDecoAllowed.OnlySloped && decoAllowedAt2 != EnumDecoAllowed.TooSteep && decoAllowedAt2 != EnumDecoAllowed.NoBigOnlySmall)
										{
											footprintAllowed = false;
											break;
										}
										int footWorldX = worldX + decoRadius + l;
										int footWorldZ = worldZ + decoRadius + m;
										float biomeIntensity;
										// Every footprint column must resolve to the origin's
										// sub-biome index, so a decoration never spans two
										// sub-biomes.
										BiomeDefinition biomeAt = this.biomeProvider.GetBiomeAt(footWorldX, footWorldZ, out biomeIntensity);
										int subBiomeIdxAt = this.biomeProvider.GetSubBiomeIdxAt(biomeAt, footWorldX, chunk2.GetTerrainHeight(footX, footZ), footWorldZ, biomeIntensity);
										if (subBiomeIdxAt != subBiomeIdx)
										{
											footprintAllowed = false;
											break;
										}
									}
								}
								if (!footprintAllowed)
								{
									continue;
								}
							}
							// Loot placeholders are swapped for a concrete block using chunkRnd;
							// an Air result ends the search at this height.
							BlockValue blockValue = LootContainer.lootPlaceholderMap.Replace(decoBlockValue, this.chunkRnd);
							if (blockValue.Equals(BlockValue.Air))
							{
								break;
							}
							Vector3i vector3i = new Vector3i(x, decoY, z);
							if (biomeDefinition.m_DecoBlocks[k].randomRotateMax > 0)
							{
								// Rotation is a draw scaled by randomRotateMax and rounded by
								// adding 0.5 before the byte cast. Example: max 3 and a draw of
								// 0.9 give 3.2, stored as 3.
								blockValue.rotation = (byte)(this.chunkRnd.NextDouble() * (double)biomeDefinition.m_DecoBlocks[k].randomRotateMax + 0.5);
							}
							if (decoRadius == 0)
							{
								vector3i = new Vector3i(x, decoY, z);
							}
							else
							{
								int centerWorldX = worldX + decoRadius;
								int centerWorldZ = worldZ + decoRadius;
								Chunk chunk3 = null;
								int footX = x + decoRadius;
								int footZ = z + decoRadius;
								if (footX < 16 && footZ < 16)
								{
									chunk3 = _chunk;
								}
								else if (footX >= 16 && footZ < 16)
								{
									chunk3 = cXp1Z;
								}
								else if (footX < 16 && footZ >= 16)
								{
									chunk3 = cXZp1;
								}
								else
								{
									chunk3 = cXp1Zp1;
								}
								// For footprint blocks, the write target moves to the footprint
								// centre, so chunk may now be a neighbour; vector3i comes from the
								// centre's world coordinates with y reset to decoY.
								chunk = chunk3;
								vector3i = World.toBlock(worldX + decoRadius, decoY, worldZ + decoRadius);
								vector3i.y = decoY;
								int smallDecorationRadius2 = Block.list[blockValue.type].SmallDecorationRadius;
								// Marks the footprint: the placed block's small-radius square
								// becomes NoBigNoSmall and the rest NoBigOnlySmall, so later
								// decorations avoid it.
								for (int n = -decoRadius; n <= decoRadius; n++)
								{
									for (int m = -decoRadius; m <= decoRadius; m++)
									{
										chunk3 = null;
										footX = x + decoRadius + n;
										footZ = z + decoRadius + m;
										if (footX < 16 && footZ < 16)
										{
											chunk3 = _chunk;
										}
										else if (footX >= 16 && footZ < 16)
										{
											chunk3 = cXp1Z;
										}
										else if (footX < 16 && footZ >= 16)
										{
											chunk3 = cXZp1;
										}
										else
										{
											chunk3 = cXp1Zp1;
										}
										if (n >= -smallDecorationRadius2 && n <= smallDecorationRadius2 && m >= -smallDecorationRadius2 && m <= smallDecorationRadius2)
										{
											chunk3.SetDecoAllowedAt(World.toBlockXZ(worldX + decoRadius + n), World.toBlockXZ(worldZ + decoRadius + m), EnumDecoAllowed.NoBigNoSmall);
										}
										else
										{
											chunk3.SetDecoAllowedAt(World.toBlockXZ(worldX + decoRadius + n), World.toBlockXZ(worldZ + decoRadius + m), EnumDecoAllowed.NoBigOnlySmall);
										}
									}
								}
							}
							// OnBlockPlaced may change the value before it is written; terrain is
							// snapped below the block unless its shape or IsTerrainDecoration opt
							// out.
							blockValue = Block.list[blockValue.type].OnBlockPlaced(world, 0, vector3i, blockValue, this.chunkRnd);
							BlockValue blockValue2 = chunk.SetBlock(world, vector3i.x, vector3i.y, vector3i.z, blockValue);
							Block placedBlock = Block.list[blockValue.type];
							if (!placedBlock.shape.IsOmitTerrainSnappingUp && !placedBlock.IsTerrainDecoration)
							{
								world.ChunkCache.SnapTerrainToPositionAroundLocal(chunk.ToWorldPos(vector3i) - Vector3i.up);
							}
							// At most one deco block is placed per candidate height.
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Marks a column NoBigOnlySmall when the hub cell reports a non-air lot block at its world
	/// position, which keeps the prefab pass off it.
	/// </summary>
	private void DecorationCheckLotAllowed(World world, Chunk _chunk, int blockX, int blockZ, int offsetX, int offsetZ, HubCell cell)
	{
		Chunk chunk = _chunk;
		if (cell == null)
		{
			return;
		}
		HubCell.Lot lot;
		BlockValue blockValueOnLot = cell.GetBlockValueOnLot(new UnityEngine.Vector2((float)(blockX + offsetX), (float)(blockZ + offsetZ)), out lot);
		if (!blockValueOnLot.Equals(BlockValue.Air))
		{
			_chunk.SetDecoAllowedAt(offsetX, offsetZ, EnumDecoAllowed.NoBigOnlySmall);
		}
	}

	/// <summary>
	/// Paints path surfaces for one column. Inside the path radius, it writes gravel at highway
	/// edges, fills river columns with path material, or otherwise lays path material. It then
	/// writes a POI block with an optional decal and an optional block on top, and locks the
	/// column. Columns up to 1024 beyond the squared radius only get NoBigOnlySmall.
	/// </summary>
	private void DecorationCheckPaths(World world, Chunk _chunk, Chunk cXp1Z, Chunk cXZp1, Chunk cXp1Zp1, int blockX, int blockZ, int x, int z, HubCell cell)
	{
		Chunk chunk = _chunk;
		if (cell == null)
		{
			return;
		}
		HubCell.PathInfo pathInfoFromPoint = cell.GetPathInfoFromPoint(new UnityEngine.Vector2((float)(blockX + x), (float)(blockZ + z)), false);
		if (!pathInfoFromPoint.HasData)
		{
			return;
		}
		// distance is compared with RadiusSqr and later passed to Sqrt, so it is squared. Example:
		// RadiusSqr 16 and distance 20 is outside the path but inside the NoBigOnlySmall band.
		if (pathInfoFromPoint.distance > pathInfoFromPoint.path.RadiusSqr)
		{
			if (pathInfoFromPoint.distance <= pathInfoFromPoint.path.RadiusSqr + 1024f)
			{
				_chunk.SetDecoAllowedAt(x, z, EnumDecoAllowed.NoBigOnlySmall);
			}
			return;
		}
		byte surfaceY = _chunk.GetTerrainHeight(x, z);
		byte aboveSurface = (byte)(surfaceY + 1);
		// Fetches the POI entry for a fixed colour; its block value and name are overwritten below
		// to match the surface written here.
		PoiMapElement poiForColor = world.Biomes.getPoiForColor(Convert.ToUInt32("3d3f47", 16));
		// Gravel goes on highway and interbiome highway columns within 1.5 blocks of the edge,
		// except at the path's first and last points. Example: radius 6 and squared distance 25
		// give 6 - 5 = 1, which passes.
		if (pathInfoFromPoint.path.Radius - UnityEngine.Mathf.Sqrt(pathInfoFromPoint.distance) <= 1.5f && (pathInfoFromPoint.path.GetType().Equals(typeof(PathHighway)) || pathInfoFromPoint.path.GetType().Equals(typeof(PathInterbiomeHighway))) && (pathInfoFromPoint.pathPointBIndex != pathInfoFromPoint.path.Points.Count - 1 || !pathInfoFromPoint.pointIsOnPointB) && (pathInfoFromPoint.pathPointAIndex != 0 || !pathInfoFromPoint.pointIsOnPointA))
		{
			if (_chunk.GetDensity(x, aboveSurface, z) < 0)
			{
				_chunk.SetBlock(world, x, aboveSurface, z, Block.GetBlockValue("gravel"));
			}
			poiForColor.m_BlockValue = Block.GetBlockValue("gravel");
			poiForColor.m_sBlockName = Block.list[Block.GetBlockValue("gravel").type].GetBlockName();
		}
		else if (pathInfoFromPoint.path.GetType().Equals(typeof(PathRiver)))
		{
			// Recomputes the surface from the provider's full height minus 0.5 plus 62, truncated
			// to a byte, then fills from the old surface up to it with full-density path material.
			// Example: height 3.7 gives 65.
			surfaceY = (byte)(RandomWorldGenerator.Instance.biomeProvider.GetFullHeightAt(blockX + x, blockZ + z) - 0.5f + 62f);
			for (int y = aboveSurface - 1; y < surfaceY; y++)
			{
				if (_chunk.GetDensity(x, y, z) != sbyte.MaxValue)
				{
					_chunk.SetDensity(x, y, z, sbyte.MaxValue);
				}
				_chunk.SetBlock(world, x, y, z, pathInfoFromPoint.path.PathMaterial);
			}
			poiForColor.m_BlockValue = pathInfoFromPoint.path.PathMaterial;
			poiForColor.m_sBlockName = Block.list[pathInfoFromPoint.path.PathMaterial.type].GetBlockName();
		}
		else
		{
			if (_chunk.GetDensity(x, aboveSurface, z) < 0)
			{
				_chunk.SetBlock(world, x, aboveSurface, z, pathInfoFromPoint.path.PathMaterial);
			}
			poiForColor.m_BlockValue = pathInfoFromPoint.path.PathMaterial;
			poiForColor.m_sBlockName = Block.list[pathInfoFromPoint.path.PathMaterial.type].GetBlockName();
		}
		// Country roads use a second colour's POI entry instead of the one just updated.
		if (pathInfoFromPoint.path.Type.Equals(PathType.CountryRoad))
		{
			poiForColor = world.Biomes.getPoiForColor(Convert.ToUInt32("806f52", 16));
		}
		if (poiForColor == null)
		{
			return;
		}
		// poiY is the terrain surface, or the recomputed height for rivers.
		int poiY = surfaceY;
		if (poiY < 0)
		{
			poiY = chunk.GetTerrainHeight(x, z);
		}
		if (!poiForColor.m_BlockValue.Equals(BlockValue.Air))
		{
			BlockValue blockValue = poiForColor.m_BlockValue;
			PoiMapDecal randomDecal = poiForColor.GetRandomDecal(this.chunkRnd);
			// A decal is applied only on near-flat terrain, with normal y above 0.98, and only
			// when the block on the decal face side has type 0.
			if (randomDecal != null && _chunk.GetTerrainNormal(x, z).y > 0.98f)
			{
				BlockValue faceBlock = world.GetBlock(new Vector3i(blockX + x, poiY, blockZ + z) + new Vector3i(Utils.BlockFaceToVector(randomDecal.face)));
				if (faceBlock.type == 0)
				{
					blockValue.hasdecal = true;
					blockValue.decalface = randomDecal.face;
					blockValue.decaltex = (byte)randomDecal.textureIndex;
				}
			}
			_chunk.SetBlockRaw(x, poiY, z, blockValue);
			if (!Block.list[blockValue.type].shape.IsTerrain())
			{
				_chunk.SetDensity(x, poiY, z, MarchingCubes.DensityAir);
			}
			PoiMapBlock randomBlockOnTop = poiForColor.GetRandomBlockOnTop(this.chunkRnd);
			// The optional top block needs a type-0 block above poiY and a footprint that passes
			// the same ring rules as DecorateRaw.
			if (randomBlockOnTop != null && world.GetBlock(new Vector3i(blockX + x, 1 + poiY, blockZ + z)).type == 0)
			{
				Block topBlock = Block.list[randomBlockOnTop.blockValue.type];
				bool footprintAllowed = true;
				int bigDecorationRadius = topBlock.BigDecorationRadius;
				int smallDecorationRadius = topBlock.SmallDecorationRadius;
				int decoRadius = Utils.FastMax(bigDecorationRadius, smallDecorationRadius);
				if (decoRadius > 0)
				{
					if (x + decoRadius >= 16 || z + decoRadius >= 16)
					{
						footprintAllowed = false;
					}
					for (int i = -decoRadius; footprintAllowed && i <= decoRadius; i++)
					{
						for (int j = -decoRadius; footprintAllowed && j <= decoRadius; j++)
						{
							int footX = x + decoRadius + i;
							int footZ = z + decoRadius + j;
							Chunk chunk2 = null;
							if (footX < 16 && footZ < 16)
							{
								chunk2 = _chunk;
							}
							else if (footX >= 16 && footZ < 16)
							{
								chunk2 = cXp1Z;
								footX = 0;
							}
							else if (footX < 16 && footZ >= 16)
							{
								chunk2 = cXZp1;
								footZ = 0;
							}
							else
							{
								chunk2 = cXp1Zp1;
								footX = 0;
								footZ = 0;
							}
							EnumDecoAllowed decoAllowedAt = chunk2.GetDecoAllowedAt(footX, footZ);
							if (i < -smallDecorationRadius || i > smallDecorationRadius || j < -smallDecorationRadius || j > smallDecorationRadius)
							{
								if (decoAllowedAt != EnumDecoAllowed.Everything && decoAllowedAt != EnumDecoAllowed.OnlySloped && decoAllowedAt != EnumDecoAllowed.NoBigOnlySmall)
								{
									footprintAllowed = false;
									break;
								}
							}
							else if (decoAllowedAt != EnumDecoAllowed.Everything && decoAllowedAt != EnumDecoAllowed.OnlySloped && decoAllowedAt != EnumDecoAllowed.TooSteep && decoAllowedAt != EnumDecoAllowed.NoBigOnlySmall)
							{
								footprintAllowed = false;
								break;
							}
						}
					}
				}
				BlockValue blockValue2;
				// In editor mode the placeholder is kept; otherwise it is replaced using chunkRnd.
				if (world.bEditorMode)
				{
					blockValue2 = randomBlockOnTop.blockValue;
				}
				else
				{
					blockValue2 = LootContainer.lootPlaceholderMap.Replace(randomBlockOnTop.blockValue, this.chunkRnd);
				}
				if (footprintAllowed)
				{
					// An unchanged value is written raw; a replaced one goes through SetBlock.
					if (blockValue2.Equals(randomBlockOnTop.blockValue))
					{
						_chunk.SetBlockRaw(x, 1 + poiY, z, blockValue2);
					}
					else
					{
						_chunk.SetBlock(world, x, 1 + poiY, z, blockValue2);
					}
				}
			}
			// Locking the column to NoBigNoSmall makes the prefab and raw passes skip it.
			_chunk.SetDecoAllowedAt(x, z, EnumDecoAllowed.NoBigNoSmall);
		}
	}
}
