/// <summary>What the XUi windows ask of the player: the local player of the game in progress.</summary>
public class XUiM_Player
{
	/// <summary>The local player (the windows pass -1), or null while no game runs.</summary>
	public static EntityPlayer GetPlayer(int _entityId)
	{
		World world = GameManager.Instance.World;
		return world == null ? null : world.GetLocalPlayer();
	}
}
