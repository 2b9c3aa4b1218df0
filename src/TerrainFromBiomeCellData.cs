/*
 * Builds voxel terrain for a chunk one column at a time. For each column it finds the biome cell
 * and takes a surface height from the biome provider, which lots, paths and hub generators may
 * change. It then writes the biome id, the heights, the densities and layered blocks, with
 * resources picked by noise. GetTerrainHeightAt stores fullHeight, newOffset and currentCell in
 * fields that GetDensityAt, isTerrainAt and fillDensityInBlock read later, so it must run first
 * for the same column. Init must run before generation because it builds the noise sources and the
 * cave map.
 */
using UnityEngine;

public class TerrainFromBiomeCellData : TerrainGeneratorWithBiomeResource
{
    /// <summary>
    /// Added to fullHeight to give the surface y; GenerateTerrain also fills the ground up to
    /// BaseHeight-1, which is 31 at the default value.
    /// </summary>
    static public float BaseHeight = 32;

    IBiomeProvider biomeProvider;
    float newOffset;
    float fullHeight;
    HubCell.PathInfo path;
    HubCell currentCell;
    TGMAbstract tb;
	/// <summary>
	/// Single-octave noises seeded with seed, seed+1 and seed+2: index 0 decides whether a block
	/// gets a resource, and the higher indices choose within resource groups.
	/// </summary>
	TS_PerlinNoise[] noiseCache = new TS_PerlinNoise[3];

    /// <summary>
    /// Static, so every instance shares it, and each Init call replaces it.
    /// </summary>
    static public CaveMap caveGenerationMap;

    public TerrainFromBiomeCellData ()
    {
    }

    World world;
    int worldSeed;

    TS_PerlinNoise noiseAdjust;
    bool pathOrLot = false;
    float pathDist;

    public override void Init(World _world, IBiomeProvider _biomeProvider, int _seed)
    {
        base.Init (_world, _biomeProvider, _seed);
		tb = new TGMHillsAndFlat ();
		worldSeed = _seed;
        biomeProvider = _biomeProvider;
        world = _world;
        noiseAdjust = new TS_PerlinNoise(_seed);
        noiseAdjust.setOctaves(3);
        for (int ii = 0; ii < noiseCache.Length; ii++)
        {
            noiseCache[ii] = new TS_PerlinNoise(_seed + ii);
            noiseCache[ii].setOctaves(1);
        }

        caveGenerationMap = new CaveMap(_seed);
    }
	public override byte GetTerrainHeightAt(int worldX, int worldZ, BiomeDefinition _bd, float _biomeIntens)
    {
        float alpha = 1;
		fullHeight = (biomeProvider as BiomeGeneratorFromBiomeCellData).GetFullHeightAt(worldX, worldZ);
		currentCell = RandomWorldGenerator.Instance.GetBiomeCellByWorldPos(worldX, worldZ);

        // Default offset for columns that no lot, path or hub touches.
        newOffset = -0.5f;
        if (currentCell != null)
        {
            bool inLot, outerRing;
            var dist = currentCell.GetDistanceFromLot(new Vector2(worldX, worldZ), out inLot, out outerRing);
            // Inside a flattened lot, wilderness lots take the lot height. For example, Height 40
            // gives fullHeight 40-32-0.6 = 7.4, so the surface is 39.4 and the byte height is 39.
            if (inLot && currentCell.LastLot.FlattenGround)
            {
                if (currentCell.LastLot.Township != HubCell.TownshipType.Wilderness)
                    fullHeight = (biomeProvider as BiomeGeneratorFromBiomeCellData).GetFullHeightAt(worldX, worldZ);   //Preserve the terrain height for hubs, and wilderness lots
                else
                    fullHeight = currentCell.LastLot.Height - BaseHeight-0.6f;

                alpha = 1;
                newOffset = 0;
                pathOrLot = true;
            }
            else if (dist <= currentCell.LastLot.HalfSqDist * 2 *(currentCell.LastLot.HalfSqDist*2) && currentCell.LastLot.FlattenGround)
            {
                // A lot height of 0 skips the blend and keeps the provider height.
                if (currentCell.LastLot.Height != 0)
				{
					float adjust = Mathf.Clamp(dist / (currentCell.LastLot.HalfSqDist*2 * (currentCell.LastLot.HalfSqDist*2)), 0,1);
                    alpha = adjust;
                    alpha *= alpha;
					float centerHeight = (int)currentCell.LastLot.Height - BaseHeight;
					float centerMinusFullHeight = fullHeight - centerHeight;
					centerMinusFullHeight *= alpha;
					fullHeight = centerHeight + centerMinusFullHeight;
                    alpha = 1;
				}
                newOffset = -0.5f;
                pathOrLot = true;
            }

            // Runs after the lot adjustment, so path trimming can override it through the ref
            // arguments.
            pathOrLot |= currentCell.AdjustPathTrimming(new Vector2(worldX, worldZ), ref alpha, ref fullHeight, ref newOffset, true);
            if (currentCell.HubGenerator != null)
            {
                // The hub generator is applied last and forces alpha to 1, so its height is final.
                currentCell.HubGenerator.SetModifiedTerrainHeight(ref fullHeight, worldX, worldZ);
                alpha = 1;
                pathOrLot = true;
            }
            
        }
        fullHeight *= alpha;
        // Surface = fullHeight*alpha + BaseHeight + newOffset, clamped to 1..255 and truncated by
        // the byte cast. For example, 10 + 32 - 0.5 = 41.5 becomes 41.
        return (byte)(Mathf.Clamp((fullHeight + (BaseHeight + newOffset)), 1, 255));
    }
    public override sbyte GetDensityAt (int _xWorld, int _yWorld, int _zWorld, BiomeDefinition _bd, float _biomeIntensity)
    {
        // Uses the fields from the last GetTerrainHeightAt call. Density is positive above the
        // surface and negative below it, and the *127 scaling saturates within about one block: y
        // 42 against a surface of 41.5 gives 63.
        float density = _yWorld - (fullHeight + (BaseHeight + newOffset));

        sbyte densityNorm = (sbyte)Utils.FastClamp (density * 127, -128, 127);

        return densityNorm;
    }

    public override Vector3 GetTerrainNormalAt(int _xWorld, int _zWorld, BiomeDefinition _bd, float _biomeIntensity)
    {
		// Falls back to the TGMHillsAndFlat module when the biome has no terrain module of its
		// own.
		var useTb = (_bd.m_Terrain == null) ? tb : _bd.m_Terrain;

		return useTb.GetNormal(_xWorld * RandomWorldGenerator.TerrainDetailSpacing, _zWorld * RandomWorldGenerator.TerrainDetailSpacing, _biomeIntensity);
    }

    protected override bool isTerrainAt(int _x, int _y, int _z)
    {
        // Ignores x and z and compares against the surface of the last column computed.
        return _y < fullHeight + (BaseHeight + newOffset);
    }

    protected float DistanceSqr(Vector2 pointA, Vector2 pointB)
    {
        // The cast to Vector3 sets z to 0, so only the x and y components are counted.
        Vector3 dist = (Vector3)(pointA - pointB);
        return dist.x * dist.x + dist.y * dist.y;
    }

    protected float DistanceSqr(Vector3 pointA, Vector3 pointB)
    {
        Vector3 dist = pointA - pointB;
        return dist.x * dist.x + dist.y * dist.y + dist.z * dist.z;
    }

    protected override void fillDensityInBlock(Chunk _chunk, int _x, int _y, int _z, BlockValue _blockValue)
    {
        float density = _y - (fullHeight + (BaseHeight + newOffset));
        int height = (int)(fullHeight + (BaseHeight + newOffset));
        sbyte densityNorm = -128;
		bool cancelCalculation = false;

        // Caves are carved only when the current cell lists caves, and only above y 4.
        if (currentCell.currentCaves.Count > 0)
        {
            if (_y > 4)
            {
                Vector3i wPos = _chunk.ToWorldPos(new Vector3i(_x, _y, _z));

                for(int u = 0; u < currentCell.currentCaves.Count; u++)
                {
                    var cave = currentCell.currentCaves[u];
                    // The block is carved only when it lies inside a cave's sphere and the cave
                    // map value there exceeds the threshold.
                    var value = RandomWorldGenerator.XUtils.DistanceSqr(cave.Center3D, new Vector3(wPos.x, wPos.y, wPos.z));
                    if (value <= currentCell.currentCaves[u].RadiusSquare)
                    {
                        var outValue = caveGenerationMap.GetValue(wPos.x, wPos.y, wPos.z);

                        if(outValue > CaveMap.Threshold)
                        {
                            // Once any cave carves the block, cancelCalculation keeps the air
                            // density instead of the surface density.
                            _chunk.SetBlock(world, _x, _y, _z, BlockValue.Air);
                            densityNorm = MarchingCubes.DensityAir;
                            cancelCalculation = true;
                        }
                    }
                }
            }
        }

        if (!cancelCalculation)
            densityNorm = (sbyte)Utils.FastClamp(density * 127, -128, 127);

        // Density below 1/128 (including small negatives) truncates to 0 after scaling, and this
        // moves it to -1 so the block counts as solid.
        if (density < 0.0078125 && densityNorm == 0)
            densityNorm = -1;

        _chunk.SetDensity (_x, _y, _z, densityNorm);
    }

    public override void GenerateTerrain (World _world, Chunk _chunk, System.Random _random)
    {
        // Seeds currentCell from the chunk origin so CalculateChunkDetails can run before the
        // loop.
        if (currentCell == null)
            currentCell = RandomWorldGenerator.Instance.GetBiomeCellByWorldPos(_chunk.GetWorldPos().x, _chunk.GetWorldPos().z);

        currentCell.CalculateChunkDetails(_chunk);

        for (int x = 0; x < 16; x++)
        {
            for (int z = 0; z < 16; z++)
            {
                int worldX = _chunk.GetBlockWorldPosX(x);
                int worldZ = _chunk.GetBlockWorldPosZ(z);
                var cell = RandomWorldGenerator.Instance.GetBiomeCellByWorldPos(worldX, worldZ);
                // When a column falls in another cell, that cell prepares its chunk details first,
                // because fillDensityInBlock reads currentCell.currentCaves.
                if (currentCell == null || currentCell != cell)
                {
                    cell.CalculateChunkDetails(_chunk);
                    currentCell = cell;
                }
                var biomeIntensity = 0f;

                BiomeDefinition biomeDefinition = (biomeProvider as BiomeGeneratorFromBiomeCellData).GetBiomeAt(worldX, worldZ, out biomeIntensity);

                // Columns without a biome are left untouched.
                if (biomeDefinition == null)
                    continue;
                _chunk.SetBiomeId (x, z, biomeDefinition.m_Id);

                // Besides returning the height, this sets the fullHeight and newOffset fields that
                // the fill code below reads.
                byte terrainHeight = GetTerrainHeightAt(worldX, worldZ, biomeDefinition, biomeIntensity);
                _chunk.SetTerrainHeight (x, z, terrainHeight);
                _chunk.SetHeight (x, z, terrainHeight);

                // + binds tighter than &, so this is (terrainHeight+1)&255. It gives the block
                // just above the surface air-side density; a height of 255 wraps to 0.
                int _y = terrainHeight + 1 & 255;

                fillDensityInBlock(_chunk, x, _y, z, BlockValue.Air);

                _y--;
                if (_y < 0)
                    continue;

                // Only when BaseHeight is 1 or less does layer 0's own fill-up level apply.
                int fillMax = (int)(BaseHeight-1);
                int subBiomeIdx = biomeProvider.GetSubBiomeIdxAt(biomeDefinition, worldX, terrainHeight, worldZ, biomeIntensity);

                if (fillMax <= 0)
                    fillMax = biomeDefinition.m_Layers [0].m_FillUpTo;

                // Fill area below terrain
                if (biomeDefinition.m_Layers.Count > 0 && fillMax > 0 && _y <= fillMax)
                {
                    // When the surface is at or below fillMax, the column from the surface up to
                    // fillMax is filled with layer 0's block. For example, surface 20 fills y
                    // 20..31. _y is not moved, so the layers below still start at the surface and
                    // overwrite y 20.
                    BlockValue fillBlock = biomeDefinition.m_Layers [0].m_Block.m_BlockValue;
                    sbyte groundDensity = Block.list [fillBlock.type].shape.IsTerrain () ? (sbyte)-1 : MarchingCubes.DensityAir;
                    for (int y = _y; y <= fillMax; y++)
                    {
                        _chunk.SetBlockRaw (x, y, z, fillBlock);
                        _chunk.SetDensity (x, y, z, groundDensity);
                    }
                    // Liquid or terrain fill raises the reported heights to the fill level.
                    if (Block.list [fillBlock.type].blockMaterial.IsLiquid)
                        _chunk.SetHeight (x, z, (byte)fillMax);
                    if (Block.list [fillBlock.type].shape.IsTerrain ())
                        _chunk.SetTerrainHeight (x, z, (byte)fillMax);
                }

                // Layers are laid downward from the surface, each using up depth blocks; _y
                // carries over from one layer to the next.
                for (int i = 0; i < biomeDefinition.m_Layers.Count && _y >= 0; i++)
                {
                    BiomeLayer layer = biomeDefinition.m_Layers [i];
                    int depth = layer.m_Depth;


                    // A sub-biome replaces the top layer. If layer 0 is a fill-up layer, the depth
                    // comes from layer 1 instead.
                    if (i == 0 && subBiomeIdx >= 0)
                    {
                        layer = biomeDefinition.subbiomes [subBiomeIdx].m_Layers [0];
						if (biomeDefinition.m_Layers [0].m_FillUpTo > 0)
						{
							if (biomeDefinition.m_Layers.Count > 1)
								depth = biomeDefinition.m_Layers [1].m_Depth;
						}
                    }
                    // Depth -1 means the layer takes up whatever the other layers leave:
                    // terrainHeight minus TotalLayerDepth.
                    if (depth == -1)
                        depth = terrainHeight - biomeDefinition.TotalLayerDepth;

                    for (int k = 0; k < depth && _y >= 0; k++, _y--)
                    {
                        if (i != biomeDefinition.m_Layers.Count - 1)
                        {
                            // Once _y falls below the last layer's depth value, i is set so the
                            // outer i++ lands on the last layer. With 4 layers whose last depth is
                            // 3, reaching y 2 in layer 1 jumps to layer 3 from y 2 down.
                            if(_y < biomeDefinition.m_Layers[biomeDefinition.m_Layers.Count-1].m_Depth)
                            {
                                i = biomeDefinition.m_Layers.Count - 2;
                                break;
                            }
                        }


                        BlockValue resource = BlockValue.Air;
                        // Positions above the fractional surface get no block, but their density
                        // is still written below.
                        if (isTerrainAt (x, _y, z))
                        {
                            // A resource is attempted only when c is at or below the first entry
                            // of MaxResourceProb; an entry of about zero is treated as 0.2.
                            float c = (noiseCache [0].noise (worldX * 0.05f, _y * 0.05f, worldZ * 0.05f) + 0.7f) / 2f;
                            float maxResourceGenChance = layer.MaxResourceProb [0];
                            if (maxResourceGenChance <= 0.00001f)
                                maxResourceGenChance = 0.2f;
                            if (c <= maxResourceGenChance)
                            {
                                // Groups are tried from last to first until one yields a block;
                                // group 0 is the fallback that uses its first resource.
                                for (int rIndex = layer.MaxResourceProb.Length - 1; resource.type == 0 && rIndex >= 0; rIndex--)
                                {
                                    if (rIndex == 0)
                                    {
                                        if (layer.m_Resources [0].Count >= 1)
                                        {
											// Normal and Both resources are always placed; other
											// generation modes are placed only when the cell has
											// caves.
											switch(layer.m_Resources[0][0].m_resourceGeneration)
											{
											case BiomeBlockDecoration.ResourceGeneration.Normal:
											case BiomeBlockDecoration.ResourceGeneration.Both:
												resource = layer.m_Resources [0] [0].m_BlockValue;
												break;
											default:
												if(currentCell.currentCaves.Count > 0)
													resource = layer.m_Resources [0] [0].m_BlockValue;
												break;
											}
                                        }
                                        break;
                                    }
                                    // Noise at or below zero skips this group.
                                    float subNoiseResource = noiseCache [rIndex].noise (worldX * 0.2f, _y * 0.2f, worldZ * 0.2f);
                                    if (subNoiseResource <= 0.00001f)
                                        continue;
                                    for (int sr = 0; sr < layer.SumResourceProbs[rIndex].Count; sr++)
                                    {
                                        // SumResourceProbs holds running totals, so the first
                                        // total above the noise value wins. With totals [0.1,
                                        // 0.3], noise 0.2 picks entry 1.
                                        if (subNoiseResource < layer.SumResourceProbs[rIndex][sr])
                                        {
											switch(layer.m_Resources[rIndex][sr].m_resourceGeneration)
											{
											case BiomeBlockDecoration.ResourceGeneration.Normal:
											case BiomeBlockDecoration.ResourceGeneration.Both:
												resource = layer.m_Resources [rIndex] [sr].m_BlockValue;
												break;
											default:
												// When the cell has no caves, continue moves on to
												// the next entry instead of stopping the search.
												if(currentCell.currentCaves.Count > 0)
													resource = layer.m_Resources [rIndex] [sr].m_BlockValue;
												else
													continue;
												break;
											}


                                            break;
                                        }
                                    }
                                }
                            }
                            // With no resource chosen, the layer's own block is used.
                            if (resource.type == 0)
                                resource = layer.m_Block.m_BlockValue;
                            _chunk.SetBlockRaw (x, _y, z, resource);
                        }
                        // fillDensityInBlock does not read its block argument; the density comes
                        // only from the surface fields and the caves.
                        fillDensityInBlock (_chunk, x, _y, z, resource);
                    }
                }
            }
        }
    }
}
