/// <summary>A river: a path whose bed the decorator fills with its material up to the river's level.</summary>
public class PathRiver : PathAbstract
{
}
