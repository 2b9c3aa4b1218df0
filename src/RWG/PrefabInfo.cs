/*
 * Picks one concrete prefab for a world position from a tree of weighted entries. A PrefabInfo is
 * either a leaf, which counts the pick and returns itself, or, when FilteredList is set, a group
 * whose children are the prefabs of the spawn rule registered under the same Name. Selection
 * recurses through groups and bumps SpawnedCount on each level that yields a result, so MaxCount
 * caps groups as well as leaves. ResetCounters walks the same tree to zero these counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniLinq;

namespace RWG
{
    public class PrefabInfo
    {
        public string Name;
        public float Prob;
        /// <summary>
        /// Picks returned through this entry since the last reset, compared against MaxCount when
        /// filtering.
        /// </summary>
        public int SpawnedCount;
        /// <summary>
        /// When true, Name keys a rule in PrefabSpawnRules instead of a prefab in AllPrefabs.
        /// </summary>
        public bool FilteredList;
        public string Biome;

        public int MinCount;
        public int MaxCount;

        /// <summary>
        /// Zeroes this entry and, for a group, every child of its rule recursively; a group assumes
        /// a rule is registered under Name.
        /// </summary>
        public void ResetCounters()
        {
            SpawnedCount = 0;
            if (FilteredList)
            {
                for (int i = 0; i < RWGRules.Instance.PrefabSpawnRules[Name].prefabs.Count; i++)
                {
                    RWGRules.Instance.PrefabSpawnRules[Name].prefabs[i].ResetCounters();
                }
            }
        }

        public PrefabInfo GetRandomPrefab(Vector2 pos, HubCell.TownshipType township = HubCell.TownshipType.Any, HubCell.LotType lotType = HubCell.LotType.Any, string biomeName = "", Vector2 lotSize = default(Vector2))
        {
            // Seeded from the world seed plus a stable hash of the position text, so a given seed
            // and position draw the same sample.
            System.Random rand = new System.Random(RandomWorldGenerator.Instance.Seed + Utils.GetStableHashCode(pos.ToString()));

            if (!FilteredList)
            {
                SpawnedCount++;
                return this;
            }

            if (!RWGRules.Instance.PrefabSpawnRules.ContainsKey(Name))
            {
                return null;
            }
            
            // Child groups only face the MaxCount check, since their filters apply one level down;
            // leaves must match township, lot type (Any rejects CityBlock prefabs), both biome
            // lists, and fit the lot in either orientation, so a 20 by 40 prefab fits a 40 by 20
            // lot. A zero lotSize skips the size test.
            List<PrefabInfo> prefabList = RWGRules.Instance.PrefabSpawnRules[Name].prefabs.Where((PrefabInfo x) =>
                x.SpawnedCount < x.MaxCount &&
                (x.FilteredList ||
                    (
                        (
                            township == HubCell.TownshipType.Any ||
                            RWGRules.Instance.AllPrefabs[x.Name].GetAllowedTownships().Contains(township.ToString().ToLower())
                        ) &&
                        (
                            (
                                lotType == HubCell.LotType.Any &&
                                RWGRules.Instance.AllPrefabs[x.Name].prefabType.ToLower() != HubCell.LotType.CityBlock.ToString().ToLower()
                            ) || RWGRules.Instance.AllPrefabs[x.Name].prefabType.ToLower() == lotType.ToString().ToLower()
                        ) &&
                        (
                            biomeName == string.Empty ||
                            biomeName == string.Empty ||
                            RWGRules.Instance.AllPrefabs[x.Name].GetAllowedBiomes().Length == 0 ||
                            RWGRules.Instance.AllPrefabs[x.Name].GetAllowedBiomes().Contains(biomeName)
                        ) &&
                        (
                            biomeName == string.Empty ||
                            biomeName == string.Empty ||
                            RWGRules.Instance.AllPrefabs[x.Name].GetDisallowedBiomes().Length == 0 ||
                            !(RWGRules.Instance.AllPrefabs[x.Name].GetDisallowedBiomes().Contains(biomeName))
                        ) &&
                        (
                            lotSize == default(UnityEngine.Vector2) ||
                            (RWGRules.Instance.AllPrefabs[x.Name].size.x <= lotSize.x &&
                             RWGRules.Instance.AllPrefabs[x.Name].size.z <= lotSize.y) ||
                            (RWGRules.Instance.AllPrefabs[x.Name].size.x <= lotSize.y &&
                             RWGRules.Instance.AllPrefabs[x.Name].size.z <= lotSize.x)
                        )
                    )
                )
            ).OrderByDescending((PrefabInfo x) => x.MinCount).ThenBy((PrefabInfo x) => x.Prob).ToList();

            float cum = 0.0f;

            // Shuffled with the same position seed, so the order a sample lands on is
            // reproducible.
            RandomWorldGenerator.XUtils.Shuffle(RandomWorldGenerator.Instance.Seed + Utils.GetStableHashCode(pos.ToString()), ref prefabList);
            for (int i = 0; i < prefabList.Count; i++)
            {
                cum += prefabList[i].Prob;
            }

            // Nothing passed the filter, or every weight is zero.
            if (cum == 0.0f)
            {
                return null;
            }

            float sample = (float)rand.NextDouble();
            float acc = 0.0f;

            // Example: weights 1 and 3 give cum 4 and running shares 0.25 and 1.0; a sample of 0.6
            // skips the first and recurses into the second.
            for (int i = 0; i < prefabList.Count; i++)
            {
                // Weighted by Prob: the first prefab whose share reaches the sample, or one after it.
                acc += prefabList[i].Prob / cum;
                if (sample >= acc)
                {
                    continue;
                }
                // A group may return null once its subtree is exhausted; acc only grows, so the
                // sample stays below it and the next entry is tried.
                PrefabInfo result = prefabList[i].GetRandomPrefab(pos, township, lotType, biomeName, lotSize);

                if (result != null)
                {
                    // Counted only on success, so a group reaching MaxCount drops out of its
                    // parent's filter.
                    SpawnedCount++;
                    return result;
                }
            }

            // No entry from the sampled one onward yielded a prefab.
            return null;
        }
    }
}
