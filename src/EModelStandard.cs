using UnityEngine;

/// <summary>An entity's model: the named child of Graphics/Model.</summary>
public class EModelStandard : MonoBehaviour
{
	public string modelName;

	protected Transform modelTransformParent;

	protected virtual void Awake()
	{
		modelTransformParent = transform.Find("Graphics/Model");
	}

	public virtual Transform GetModelTransform()
	{
		return modelTransformParent.Find(modelName);
	}
}
