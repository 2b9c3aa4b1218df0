/// <summary>A crafting skill of the player: its level and the experience toward the next, for the items it covers.</summary>
public class Skill
{
	public string Name;

	public int Level = 1;

	public int Experience;

	public int ExpToNextLevel = 1;

	public string[] Items = new string[0];

	public float PercentThisLevel
	{
		get { return (float)Experience / ExpToNextLevel; }
	}

	/// <summary>Adds experience; each full ExpToNextLevel raises the level by one.</summary>
	public void AddExperience(int _exp, bool _bNotify, int _entityId, bool _bFromCrafting)
	{
		Experience += _exp;
		while (Experience >= ExpToNextLevel)
		{
			Experience -= ExpToNextLevel;
			Level++;
		}
		Log.Out("Skill {0}: level {1}, experience {2}/{3}", Name, Level, Experience, ExpToNextLevel);
	}

	public override string ToString()
	{
		return Name + " " + Level + " (" + Experience + "/" + ExpToNextLevel + ")";
	}
}
