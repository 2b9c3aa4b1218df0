/// <summary>A building or place to put in the world: its size, type, facing and where it may go.</summary>
public class Prefab
{
	public Vector3i size;

	public string prefabType;

	public int rotationToFaceNorth;

	private string[] allowedTownships;

	private string[] allowedBiomes;

	private string[] disallowedBiomes;

	public Prefab(Vector3i _size, string _prefabType, int _rotationToFaceNorth, string[] _allowedTownships, string[] _allowedBiomes, string[] _disallowedBiomes)
	{
		size = _size;
		prefabType = _prefabType;
		rotationToFaceNorth = _rotationToFaceNorth;
		allowedTownships = _allowedTownships;
		allowedBiomes = _allowedBiomes;
		disallowedBiomes = _disallowedBiomes;
	}

	/// <summary>A quarter turn about the vertical axis: the footprint's x and z swap.</summary>
	public void RotateY(bool _bLeft)
	{
		size = new Vector3i(size.z, size.y, size.x);
	}

	public Prefab Clone()
	{
		return (Prefab)MemberwiseClone();
	}

	public string[] GetAllowedTownships()
	{
		return allowedTownships;
	}

	public string[] GetAllowedBiomes()
	{
		return allowedBiomes;
	}

	public string[] GetDisallowedBiomes()
	{
		return disallowedBiomes;
	}
}
