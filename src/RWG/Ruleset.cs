using System.Collections.Generic;

namespace RWG
{
	/// <summary>A world's rules: the cell size, how far from the origin hubs are made, and the cell rules.</summary>
	public class Ruleset
	{
		public string Name;

		public int CellSize;

		public int MaxGenDistSqr;

		public List<CellRule> CellRules = new List<CellRule>();

		public CellRule GetRandomCellRule(Vector2i _gridPos)
		{
			return RWGRules.Pick(CellRules, _gridPos.x, _gridPos.y);
		}
	}
}
