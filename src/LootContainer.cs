/// <summary>Loot containers; lootPlaceholderMap turns a placeholder block into a container.</summary>
public static class LootContainer
{
	public static LootPlaceholderMap lootPlaceholderMap = new LootPlaceholderMap();
}
