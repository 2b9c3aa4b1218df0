/// <summary>The kind of a path.</summary>
public enum PathType
{
	Highway,
	River,
	CountryRoad
}
