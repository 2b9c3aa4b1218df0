/// <summary>Placeholder blocks that stand for a random loot container: none are defined here, so each block stands for itself.</summary>
public class LootPlaceholderMap
{
	public BlockValue Replace(BlockValue _blockValue, System.Random _random)
	{
		return _blockValue;
	}
}
