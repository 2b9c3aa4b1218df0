/// <summary>A river through the cells; no rivers are laid out yet.</summary>
public class RiverBase
{
}
