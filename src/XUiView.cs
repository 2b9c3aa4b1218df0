using UnityEngine;

/// <summary>
/// One element of an XUi window: it makes its object under its parent's (or its own root node),
/// takes the attributes of its XML element and is told when its window group opens and closes.
/// </summary>
public class XUiView
{
	public string ID;

	public XUiController Controller;

	public Transform uiTransform;

	protected Transform rootNode;

	protected bool isDirty;

	public int Depth;

	public Vector2i position;

	public Vector2i Size;

	private bool isVisible = true;

	public XUiView(string _id)
	{
		ID = _id;
	}

	public bool IsVisible
	{
		get { return isVisible; }
		set
		{
			isVisible = value;
			if (uiTransform != null)
			{
				uiTransform.gameObject.SetActive(value);
			}
		}
	}

	/// <summary>Makes the view's object with its widgets and hangs it under its root node.</summary>
	public virtual void InitView()
	{
		uiTransform = new GameObject(ID).transform;
		uiTransform.gameObject.AddComponent<XUiViewEvents>().View = this;
		createWidgets(uiTransform.gameObject);
		setRootNode();
		uiTransform.localPosition = new Vector3(position.x, position.y, 0f);
		uiTransform.gameObject.SetActive(isVisible);
	}

	protected virtual void createWidgets(GameObject _go)
	{
	}

	/// <summary>The root node is the parent view's object unless set before.</summary>
	protected virtual void setRootNode()
	{
		if (rootNode == null && Controller.parent != null && Controller.parent.ViewComponent != null)
		{
			rootNode = Controller.parent.ViewComponent.uiTransform;
		}
		uiTransform.SetParent(rootNode, false);
	}

	public virtual void Update(float _dt)
	{
		if (isDirty)
		{
			UpdateData();
		}
	}

	public virtual void UpdateData()
	{
		isDirty = false;
	}

	/// <summary>Takes one attribute of the view's element; false when the view has no such attribute.</summary>
	public virtual bool ParseAttribute(string attribute, string value, XUiController _parent)
	{
		switch (attribute)
		{
			case "pos":
				position = parseVector(value);
				return true;
			case "size":
				Size = parseVector(value);
				return true;
			case "depth":
				Depth = int.Parse(value);
				return true;
			case "visible":
				IsVisible = bool.Parse(value);
				return true;
		}
		return false;
	}

	private static Vector2i parseVector(string _value)
	{
		string[] parts = _value.Split(',');
		return new Vector2i(int.Parse(parts[0]), int.Parse(parts[1]));
	}

	public virtual void OnOpen()
	{
	}

	public virtual void OnClose()
	{
	}
}
