/// <summary>The world's prefabs by name, as the decorator places them.</summary>
public class DynamicPrefabDecorator
{
	/// <summary>The prefab of that name from the world generator's rules, or null.</summary>
	public Prefab GetPrefab(string _name)
	{
		return RWG.RWGRules.Instance.AllPrefabs.TryGetValue(_name, out Prefab prefab) ? prefab : null;
	}
}
