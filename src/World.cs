/// <summary>The loaded world; GameManager.World is null while none is loaded (in the menus).</summary>
public class World
{
}
