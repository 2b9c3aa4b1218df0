/// <summary>
/// The smallest version until issue 13 joins HubCell.cs (then this folder goes): the cell a cave
/// belongs to.
/// </summary>
public class HubCell
{
}
