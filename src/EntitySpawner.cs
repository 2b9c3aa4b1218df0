/// <summary>A spawner of entities a prefab leaves in a chunk: their class, where, the area and the trigger count.</summary>
public class EntitySpawner
{
	public string entityClass;

	public Vector3i position;

	public Vector3i size;

	public int trigger;

	public bool bCaveSpawn;

	public EntitySpawner(string _entityClass, Vector3i _position, Vector3i _size, int _trigger)
	{
		entityClass = _entityClass;
		position = _position;
		size = _size;
		trigger = _trigger;
	}
}
