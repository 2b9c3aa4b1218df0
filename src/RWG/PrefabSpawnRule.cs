/*
 * Chooses a prefab for a position from a top-level rule's weighted entries, using the same filter
 * and position-seeded weighted draw as PrefabInfo.GetRandomPrefab and recursing into the chosen
 * entry. Entries named "cityBlocks" carry no weight unless the lot type is CityBlock. If the first
 * pass yields nothing, a second pass draws a fresh sample from the same generator and, on
 * CityBlock lots, tries the "cityBlocks" entry whatever the sample. Unlike a group PrefabInfo, the
 * rule keeps no counter of its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniLinq;

namespace RWG
{
    public class PrefabSpawnRule
    {
        public string Name;
        /// <summary>
        /// Entries may be leaves or groups naming other rules.
        /// </summary>
        public List<PrefabInfo> prefabs;
        /// <summary>
        /// Clears counters through the whole tree under this rule, groups recursing into their own
        /// rules.
        /// </summary>
        public void ResetPrefabCounters()
        {
            for (int i = 0; i < prefabs.Count; i++)
            {
                prefabs[i].ResetCounters();
            }
        }

        public PrefabInfo GetRandomPrefab(Vector2 pos, HubCell.TownshipType township = HubCell.TownshipType.Any, HubCell.LotType lotType = HubCell.LotType.Any, string biomeName = "", Vector2 lotSize = default(Vector2))
        {
            // Same position seed as the shuffle, so both samples are fixed for a given world seed
            // and position.
            System.Random rand = new System.Random(RandomWorldGenerator.Instance.Seed + Utils.GetStableHashCode(pos.ToString()));

            // Same filter as PrefabInfo; a zero lotSize disables the footprint test.
            List<PrefabInfo> prefabList = prefabs.Where((PrefabInfo x) =>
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
                            ) ||
                            RWGRules.Instance.AllPrefabs[x.Name].prefabType.ToLower() == lotType.ToString().ToLower()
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
                            lotSize == UnityEngine.Vector2.zero ||
                            (RWGRules.Instance.AllPrefabs[x.Name].size.x <= lotSize.x &&
                             RWGRules.Instance.AllPrefabs[x.Name].size.z <= lotSize.y) ||
                            (RWGRules.Instance.AllPrefabs[x.Name].size.x <= lotSize.y &&
                             RWGRules.Instance.AllPrefabs[x.Name].size.z <= lotSize.x)
                        )
                    )
                )
            ).OrderByDescending((PrefabInfo x) => x.MinCount).ThenBy((PrefabInfo x) => x.Prob).ToList();

            float cum = 0.0f;
            RandomWorldGenerator.XUtils.Shuffle(RandomWorldGenerator.Instance.Seed + Utils.GetStableHashCode(pos.ToString()), ref prefabList);

            // First draw; the fallback pass takes the generator's second value.
            float sample = (float)rand.NextDouble();

            // A skipped entry adds nothing to cum, so the other weights are renormalized:
            // cityBlocks at 2 plus two entries at 1 give cum 2 on a non-CityBlock lot, with shares
            // 0.5 and 1.0.
            for (int i = 0; i < prefabList.Count; i++)
            {
                //"If else for hackfix"
                if (lotType != HubCell.LotType.CityBlock && prefabList[i].Name == "cityBlocks")
                {
                }
                else
                {
                    cum += prefabList[i].Prob;
                }
            }

            // Every candidate was filtered out or zero-weighted, or only cityBlocks remained
            // outside a CityBlock lot.
            if (cum == 0.0f)
            {
                return null;
            }

            float acc = 0.0f;

            for (int i = 0; i < prefabList.Count; i++)
            {
                //"Else if for hackfix"
                if (lotType != HubCell.LotType.CityBlock && prefabList[i].Name == "cityBlocks")
                {
                }
                else
                {
                    // Weighted by Prob: the first prefab whose share reaches the sample, or one after it.
                    acc += prefabList[i].Prob / cum;
                    if (sample >= acc)
                    {
                        continue;
                    }
                    // A null result, such as an exhausted group, moves on to later entries.
                    var res = prefabList[i].GetRandomPrefab(pos, township, lotType, biomeName, lotSize);
                    if (res != null)
                    {
                        return res;
                    }
                }
            }
            
            //If we DIDN'T manage to get anything, pray and run
            acc = 0.0f;

            // New sample over the same shuffled list and the same cum.
            sample = (float)rand.NextDouble();

            for (int i = 0; i < prefabList.Count; i++)
            {
                //"If else for hackfix"
                if (lotType != HubCell.LotType.CityBlock && prefabList[i].Name == "cityBlocks")
                {
                    continue;
                }
                var prob = prefabList[i].Prob;

                // On a CityBlock lot the cityBlocks entry is tried even when the sample lies past
                // its share, so city lots still get a try at it.
                acc += prob / cum;

                //"else if for hackfix
                if (sample < acc || lotType == HubCell.LotType.CityBlock && prefabList[i].Name == "cityBlocks")
                {
                    var res = prefabList[i].GetRandomPrefab(pos, township, lotType, biomeName, lotSize);

                    if (res != null)
                    {
                        return res;
                    }
                }
            }

            // Neither pass produced a prefab.
            return null;
        }
    }
}
