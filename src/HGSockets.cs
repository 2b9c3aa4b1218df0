/*
 * Sets up one hub layout from its hub cell's rule. Init draws a random size in city blocks, takes
 * the path width and material, fixes a 198 by 198 bounding box at the position and picks a prefab
 * spawn rule with fresh counters.
 */
using System;
using UnityEngine;

public class HGSockets : HGAbstract
{
	public HGSockets(HubCell _hubCell, HubCell.TownshipType _townshipType, int _generationDistance, Vector2 _position, int _seed, System.Random _random):base(_hubCell, _position, _seed, _random)
	{
		this.township = _townshipType;
	}
	public override void Init()
	{
		this.blockSize = new Vector2(1f, 1f);
		// System.Random.Next excludes its upper bound, so a WidthMinMax of (3, 6) gives 3, 4 or 5
		// blocks, after both bounds are truncated to int.
		this.hubSizeInCityBlocks = new Vector2((float)this.random.Next((int)this.hubCell.HubRule.WidthMinMax.x, (int)this.hubCell.HubRule.WidthMinMax.y), (float)this.random.Next((int)this.hubCell.HubRule.HeightMinMax.x, (int)this.hubCell.HubRule.HeightMinMax.y));
		this.pathWidth = this.hubCell.HubRule.PathRadius * 2;
		this.pathMaterial = this.hubCell.HubRule.PathMaterial;
		this.BoundingBox = new Rect(this.position, new Vector2(198f, 198f));
		this.BoundingBox.position = this.position;
		this.prefabSpawnRule = this.hubCell.HubRule.GetRandomPrefabSpawnRule(this.position);
		this.prefabSpawnRule.ResetPrefabCounters();
	}

	public class Socket
	{
		public enum RoadDirections
		{
			North,
			East,
			South,
			West
		}
		public enum SocketType
		{
			Empty,
			Asphault,
			Gravel,
			Dirt,
			Lot,
			Water,
			Ditch
		}
		public Socket.SocketType Type;

		public Socket.RoadDirections[] RoadSides;

		public bool BesideRoad
		{
			get
			{
				// A null or empty RoadSides array means the socket has no adjacent road.
				return RoadSides != null && RoadSides.Length > 0;
			}
		}
	}
	public class Block
	{
		public enum RoadExits
		{
			North,
			East,
			South,
			West
		}
		private Block[] Children = new Block[4];
		private Block.RoadExits[] Roads;
	}
	private HGSockets.Socket[,] sockets;
}
