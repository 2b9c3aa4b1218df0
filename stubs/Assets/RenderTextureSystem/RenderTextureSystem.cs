// Render-texture preview stand-in: a camera object that renders a target into a texture; it places the target and turns it (nothing is drawn).
using UnityEngine;

public class RenderTextureSystem
{
	public GameObject ParentGO;

	public GameObject TargetGO;

	public Texture RenderTex;

	public void Create(string _name, GameObject _parent, Vector3 _cameraPos, Vector3 _targetPos, Vector2i _size, bool _orthographic, float _scale)
	{
		ParentGO = _parent;
		ParentGO.name = _name;
		RenderTex = new RenderTexture(_size.x, _size.y, 24);
	}

	public void SetTargetNoCopy(GameObject _target, Vector3 _position, bool _keepRotation, float _scale)
	{
		TargetGO = _target;
		TargetGO.transform.SetParent(ParentGO.transform, false);
		TargetGO.transform.localPosition = _position;
	}

	public void RotateTarget(float _degrees)
	{
		if (TargetGO != null)
		{
			TargetGO.transform.localEulerAngles += new Vector3(0f, _degrees, 0f);
		}
	}

	public void Cleanup()
	{
		if (ParentGO != null)
		{
			Object.Destroy(ParentGO);
		}
		ParentGO = null;
		TargetGO = null;
		RenderTex = null;
	}
}
