/// <summary>The anti-cheat gate. The anti-cheat client is not part of this build, so it reports off.</summary>
public class EACModule
{
	public static readonly EACModule Instance = new EACModule();

	public bool IsAntiCheatEnabled()
	{
		return false;
	}
}
