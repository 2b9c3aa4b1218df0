/// <summary>A ranged attack: rounds fired from a magazine of BulletsPerMagazine.</summary>
public class ItemActionRanged : ItemActionAttack
{
	public int BulletsPerMagazine;

	/// <summary>Whether the whole magazine is one piece of ammunition (used up at once).</summary>
	public bool SingleMagazineUsage;

	public bool IsSingleMagazineUsage()
	{
		return SingleMagazineUsage;
	}
}
