/*
 * Lays out a hub from a fixed HubLayout plan. The constructor samples terrain height and biome at
 * the hub position. Init then picks a prefab spawn rule and turns each planned street into a
 * highway path, recording both street ends as hub exit points. It then turns each planned lot into
 * a HubCell.Lot with a fixed or randomly rolled prefab. Lots are built after streets and before
 * the rule's counters are reset, because rolling prefabs draws on that rule.
 */
using System;
using RWG;
using UnityEngine;
using Random = System.Random;
using Object = UnityEngine.Object;

public class HGHubLayout : HGAbstract
{
    private String biomeAtHub;
    private HubLayout hubLayout;
    public HGHubLayout(HubCell _hubCell, Vector2 _position, Int32 _seed, Random _random, HubCell.TownshipType _township, HubLayout _hubLayout)
        : base(_hubCell, _position, _seed, _random)
    {
        township = _township;
        hubLayout = _hubLayout;
        // Height is the biome provider's full height plus BaseHeight, floored at BaseHeight, so a
        // negative full height never drops the hub below base level.
        Height = (int) RandomWorldGenerator.Instance.biomeProvider.GetFullHeightAt(position.x, position.y) + (int)TerrainFromBiomeCellData.BaseHeight;
        if (Height < (int)TerrainFromBiomeCellData.BaseHeight)
            Height = (int)TerrainFromBiomeCellData.BaseHeight;

        Single value;
        // Only the biome name is kept; the out value is discarded.
        biomeAtHub =
            RandomWorldGenerator.Instance.biomeProvider.GetBiomeAt((int) position.x, (int) position.y, out value)
                .m_sBiomeName;
    }

    public override void Init()
    {
        base.Init();
        prefabSpawnRule = hubCell.HubRule.GetRandomPrefabSpawnRule(position);
        generateStreets();
        generateLots();
        prefabSpawnRule.ResetPrefabCounters();
    }

    protected void generateStreets()
    {
        for (int i = 0; i < hubLayout.Streets.Count; i++)
        {
            HubLayout.StreetInfo street = hubLayout.Streets[i];
            Vector2 sp = position + street.StartPoint;
            Vector2 ep = position + street.EndPoint;
            // Street points are offsets added to the hub position, and paths and exit points use
            // Height minus (BaseHeight - 1), that is, the height above base plus one.
            HubGenerationHelper.CreatePathFromTo(position, position + street.StartPoint, position + street.EndPoint, street.PathRadius, street.PathMaterial, PathType.Highway, ref paths, hubCell, (float)Height - ((int)TerrainFromBiomeCellData.BaseHeight - 1));
            hubExitPoints.Add(new Vector3(sp.x, (float) Height - ((int)TerrainFromBiomeCellData.BaseHeight - 1), sp.y));
            hubExitPoints.Add(new Vector3(ep.x, (float)Height - ((int)TerrainFromBiomeCellData.BaseHeight - 1), ep.y));
        }
    }

    protected void generateLots()
    {
        for (int i = 0; i < hubLayout.Lots.Count; i++)
        {
            HubLayout.LotInfo lotInfo = hubLayout.Lots[i];
            HubCell.Lot newLot = new HubCell.Lot();
            Vector2 lotBottomLeft = position + lotInfo.Position;
            // A lot with zero Size keeps the default Area here; the prefab branches below may
            // replace it.
            if (lotInfo.Size != default(Vector2))
            {
                newLot.Area = new Rect(lotBottomLeft.x, lotBottomLeft.y, lotInfo.Size.x, lotInfo.Size.y);
            }

            if (lotInfo.PrefabName != null && lotInfo.PrefabName.Length > 0)
            {
                Prefab prefab = RWGRules.Instance.AllPrefabs[lotInfo.PrefabName].Clone();
                // RotateY is applied rotationToFaceNorth + RotationFromNorth times, for example 1
                // + 2 gives three calls, so the size read afterwards is the rotated footprint.
                int prefabRotCount = prefab.rotationToFaceNorth + lotInfo.RotationFromNorth;
                for (int j = 0; j < prefabRotCount; j++)
                {
                    prefab.RotateY(false);
                }
                newLot.Area = new Rect(lotBottomLeft.x, lotBottomLeft.y, prefab.size.x, prefab.size.z);
            }

            newLot.Type = lotInfo.Zoning;
            newLot.Height = Height;
            newLot.Township = township;

            newLot.RoadDirection = lotInfo.RotationFromNorth;
            if (lotInfo.PrefabName != null && lotInfo.PrefabName.Length > 0)
            {
                newLot.PrefabName = lotInfo.PrefabName;
                Prefab prefab = RWGRules.Instance.AllPrefabs[newLot.PrefabName].Clone();
                int prefabRotCount = prefab.rotationToFaceNorth + lotInfo.RotationFromNorth;
                for (int j = 0; j < prefabRotCount; j++)
                {
                    prefab.RotateY(false);
                }
                newLot.Area = new Rect(lotBottomLeft.x, lotBottomLeft.y, prefab.size.x, prefab.size.z);
            }
            else
            {
                // With no named prefab, one is rolled for the lot's centre, township, zoning and
                // current area size; if none comes back, PrefabName stays unset and the lot is
                // dropped below.
                PrefabInfo rolledPrefab =
prefabSpawnRule.GetRandomPrefab(newLot.Area.center, township, lotInfo.Zoning, String.Empty, newLot.Area.size);

                if (rolledPrefab != null)
                {
                    newLot.PrefabName = rolledPrefab.Name;
                    Prefab prefab = RWGRules.Instance.AllPrefabs[rolledPrefab.Name].Clone();
                    int prefabRotCount = prefab.rotationToFaceNorth + lotInfo.RotationFromNorth;
                    for (int j = 0; j < prefabRotCount; j++)
                    {
                        prefab.RotateY(false);
                    }
                    newLot.Area = new Rect(lotBottomLeft.x, lotBottomLeft.y, prefab.size.x, prefab.size.z);
                }
            }
            // These shifts place the footprint inside the planned lot by road direction: 0 keeps
            // the top edge, 1 the right edge, 2 the bottom-left corner; a 20x20 lot with a 15x12
            // footprint and direction 0 moves up by 8.
            if (newLot.RoadDirection == 0)
            {
                newLot.Area.position = new Vector2(newLot.Area.position.x, newLot.Area.position.y + (lotInfo.Size.y - newLot.Area.height));
            }

            if (newLot.RoadDirection == 1)
            {
                newLot.Area.position = new Vector2(newLot.Area.position.x + (lotInfo.Size.x - newLot.Area.width), newLot.Area.position.y);
            }

            if (newLot.RoadDirection == 2)
            {
                newLot.Area.position = new Vector2(newLot.Area.position.x, newLot.Area.position.y);
            }

            // Direction 3 moves the footprint left by the width difference and up by the height
            // difference.
            if (newLot.RoadDirection == 3)
            {
                newLot.Area.position = new Vector2(newLot.Area.position.x - (lotInfo.Size.x - newLot.Area.width), newLot.Area.position.y + (lotInfo.Size.y - newLot.Area.height));
            }

            // Only lots ending with a non-empty prefab name are added to lots.
            if (newLot.PrefabName != null)
            {
                if (newLot.PrefabName.Length > 0)
                {
                    lots.Add(newLot);
                }
            }
        }
    }
}
