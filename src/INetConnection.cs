/// <summary>
/// Declares no members.
/// </summary>
public interface INetConnection
{
}
