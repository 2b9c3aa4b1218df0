using System.Collections.Generic;

/// <summary>
/// The smallest version until issue 14 joins CaveAbstract.cs (then this folder goes): a tunnel's
/// decoration positions in a column.
/// </summary>
public abstract class CaveAbstract
{
	public abstract List<int> GetDecorationPositions(int x, int z);
}
