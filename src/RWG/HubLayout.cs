/*
 * Holds a hub plan read by HGHubLayout: a name, township type, and lists of streets and lots whose
 * points are offsets from the hub position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RWG
{
    public class HubLayout
    {
        public String Name;
        public HubCell.TownshipType TownshipType;
        public List<StreetInfo> Streets;
        public List<LotInfo> Lots;

        public struct LotInfo
        {
            public String Name;
            public Vector2 Position;
            public Vector2 Size;
            /// <summary>
            /// HGHubLayout also uses this as the lot's road direction, handling values 0 to 3.
            /// </summary>
            public int RotationFromNorth;
            public String PrefabName;
            public HubCell.LotType Zoning;
            public String Condition;
            public String Age;
        }

        public struct StreetInfo
        {
            public String Name;
            public Vector2 StartPoint;
            public Vector2 EndPoint;
            public BlockValue PathMaterial;
            public int PathRadius;
        }

    }
}
