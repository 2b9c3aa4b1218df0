/// <summary>A buff on an entity.</summary>
public class Buff
{
}
