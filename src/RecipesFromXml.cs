/*
 * Builds one recipe element per crafting recipe and writes them to the given path. It writes the
 * count, time and experience of every recipe, adds flags, area and tool only when they are set,
 * and adds one child element per ingredient.
 */
using System.Xml.Linq;

/// <summary>Writes the game's recipes as recipes.xml, which the next start reads.</summary>
public static class RecipesFromXml
{
	public static bool SaveRecipes(string _path)
	{
		XElement root = new XElement("recipes");
		foreach (Recipe r in CraftingManager.GetRecipes())
		{
			// The recipe's name comes from GetItemName, while the tool and ingredient names come
			// from the item class Name.
			XElement e = new XElement("recipe", new XAttribute("name", r.GetName()), new XAttribute("count", r.count), new XAttribute("craftingTime", r.craftingTime),
				new XAttribute("craftExpGain", r.craftExpGain), new XAttribute("unlockExpGain", r.unlockExpGain));
			if (r.wildcardForgeCategory)
			{
				e.Add(new XAttribute("wildcardForgeCategory", true));
			}
			if (r.scrapable)
			{
				e.Add(new XAttribute("scrapable", true));
			}
			if (!string.IsNullOrEmpty(r.craftingArea))
			{
				e.Add(new XAttribute("craftingArea", r.craftingArea));
			}
			if (r.craftingToolType != 0)
			{
				e.Add(new XAttribute("craftingTool", ItemClass.GetForId(r.craftingToolType).Name));
			}
			foreach (ItemStack i in r.ingredients)
			{
				e.Add(new XElement("ingredient", new XAttribute("name", ItemClass.GetForId(i.itemValue.type).Name), new XAttribute("count", i.count)));
			}
			root.Add(e);
		}
		root.Save(_path);
		// Reaching this line means the file was written. Errors from saving propagate as
		// exceptions.
		return true;
	}
}
