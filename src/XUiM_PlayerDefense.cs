/*
 * Turns armour and weight values into display strings. For one item, the private value helper
 * looks up a fixed key in its ItemClass's Armor table; for the player, the same per-item value is
 * summed over every equipment slot. Armour results are formatted with "0.#" in the invariant
 * culture, so they have at most one decimal and always a dot as the separator. Weight instead
 * comes from ItemClass.Weight, and for the player it is summed over the non-empty equipment
 * stacks.
 */
using System.Globalization;

/// <summary>The armour values of an item, or the sums over what the player wears, as the character sheet shows them.</summary>
public class XUiM_PlayerDefense
{
	public static string GetConcussive(ItemValue _itemValue) => get(_itemValue, "Concussive");

	public static string GetPuncture(ItemValue _itemValue) => get(_itemValue, "Puncture");

	public static string GetRadiation(ItemValue _itemValue) => get(_itemValue, "Radiation");

	public static string GetWaterproof(ItemValue _itemValue) => get(_itemValue, "Waterproof");

	public static string GetInsulation(ItemValue _itemValue) => get(_itemValue, "Insulation");

	public static string GetFireproof(ItemValue _itemValue) => get(_itemValue, "Fireproof");

	public static string GetWeight(ItemValue _itemValue) => ItemClass.GetForId(_itemValue.type).Weight.ToString();

	public static string GetConcussive(EntityPlayer _player) => get(_player, "Concussive");

	public static string GetPuncture(EntityPlayer _player) => get(_player, "Puncture");

	public static string GetRadiation(EntityPlayer _player) => get(_player, "Radiation");

	public static string GetWaterproof(EntityPlayer _player) => get(_player, "Waterproof");

	public static string GetInsulation(EntityPlayer _player) => get(_player, "Insulation");

	public static string GetFireproof(EntityPlayer _player) => get(_player, "Fireproof");

	public static string GetWeight(EntityPlayer _player)
	{
		int weight = 0;
		// An empty stack adds 0 without any ItemClass lookup.
		foreach (ItemStack stack in _player.equipment)
		{
			weight += stack.IsEmpty() ? 0 : ItemClass.GetForId(stack.itemValue.type).Weight;
		}
		return weight.ToString();
	}

	private static float value(ItemValue _itemValue, string _name)
	{
		ItemClass itemClass = ItemClass.GetForId(_itemValue.type);
		// An unknown item type and a missing armour key both give 0, so such a stack adds nothing
		// to a player's sum.
		return itemClass != null && itemClass.Armor.TryGetValue(_name, out float v) ? v : 0f;
	}

	private static string get(ItemValue _itemValue, string _name)
	{
		// For example, 12 shows as "12" and 3.5 shows as "3.5".
		return value(_itemValue, _name).ToString("0.#", CultureInfo.InvariantCulture);
	}

	private static string get(EntityPlayer _player, string _name)
	{
		float sum = 0f;
		foreach (ItemStack stack in _player.equipment)
		{
			sum += value(stack.itemValue, _name);
		}
		// The sum is formatted once, so 1.5 plus 2.5 shows as "4".
		return sum.ToString("0.#", CultureInfo.InvariantCulture);
	}
}
