/// <summary>A face of a block.</summary>
public enum BlockFace
{
	Top,
	Bottom,
	North,
	West,
	South,
	East
}
