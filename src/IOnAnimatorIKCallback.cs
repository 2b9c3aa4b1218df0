/// <summary>
/// Lets a component take part in an animator's IK pass for a given layer.
/// </summary>
public interface IOnAnimatorIKCallback
{
	void OnAnimatorIK(int layerIndex);
}
