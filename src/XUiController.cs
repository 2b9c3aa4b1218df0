using System.Collections.Generic;

/// <summary>
/// The logic behind one XUi view: it holds its children (found by id or by type), passes open,
/// close and update down to them, raises the press, hover and scroll events of its view, and fills
/// the bindings of its view from GetBindingValue.
/// </summary>
public class XUiController
{
	public XUiController parent;

	public XUiWindowGroup windowGroup;

	public List<XUiController> children = new List<XUiController>();

	public List<BindingItem> bindings = new List<BindingItem>();

	public XUiView ViewComponent;

	public bool IsDirty;

	public event XUiEvent_OnPressEventHandler OnPress;

	public event XUiEvent_OnHoverEventHandler OnHover;

	public event XUiEvent_OnScrollEventHandler OnScroll;

	public virtual void Init()
	{
		for (int i = 0; i < children.Count; i++)
		{
			children[i].Init();
		}
	}

	public virtual void Update(float _dt)
	{
		if (ViewComponent != null)
		{
			ViewComponent.Update(_dt);
		}
		for (int i = 0; i < children.Count; i++)
		{
			children[i].Update(_dt);
		}
	}

	public virtual void OnOpen()
	{
		if (ViewComponent != null)
		{
			ViewComponent.OnOpen();
		}
		for (int i = 0; i < children.Count; i++)
		{
			children[i].OnOpen();
		}
		RefreshBindings(true);
	}

	public virtual void OnClose()
	{
		if (ViewComponent != null)
		{
			ViewComponent.OnClose();
		}
		for (int i = 0; i < children.Count; i++)
		{
			children[i].OnClose();
		}
	}

	/// <summary>The first controller below this one, depth first, whose view has the id _id.</summary>
	public XUiController GetChildById(string _id)
	{
		foreach (XUiController child in children)
		{
			if (child.ViewComponent != null && child.ViewComponent.ID == _id)
			{
				return child;
			}
			XUiController found = child.GetChildById(_id);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public XUiController[] GetChildrenById(string _id)
	{
		List<XUiController> list = new List<XUiController>();
		collect(list, c => c.ViewComponent != null && c.ViewComponent.ID == _id);
		return list.ToArray();
	}

	public XUiController GetChildByType<T>() where T : XUiController
	{
		XUiController[] found = GetChildrenByType<T>();
		return found.Length > 0 ? found[0] : null;
	}

	public XUiController[] GetChildrenByType<T>() where T : XUiController
	{
		List<XUiController> list = new List<XUiController>();
		collect(list, c => c is T);
		return list.ToArray();
	}

	private void collect(List<XUiController> _list, System.Predicate<XUiController> _match)
	{
		foreach (XUiController child in children)
		{
			if (_match(child))
			{
				_list.Add(child);
			}
			child.collect(_list, _match);
		}
	}

	/// <summary>Gives the value of the binding named binding.FieldName; false when this controller has none.</summary>
	public virtual bool GetBindingValue(ref string value, BindingItem binding)
	{
		return false;
	}

	/// <summary>Asks for each binding's value, here or up the parents, and hands it to the view's attribute.</summary>
	public void RefreshBindings(bool _forceAll)
	{
		foreach (BindingItem binding in bindings)
		{
			string value = null;
			for (XUiController c = this; c != null; c = c.parent)
			{
				if (c.GetBindingValue(ref value, binding))
				{
					binding.View.ParseAttribute(binding.Attribute, value, this);
					break;
				}
			}
		}
	}

	public void SetAllChildrenDirty()
	{
		IsDirty = true;
		foreach (XUiController child in children)
		{
			child.SetAllChildrenDirty();
		}
	}

	public void Pressed()
	{
		if (OnPress != null)
		{
			OnPress(this, System.EventArgs.Empty);
		}
	}

	public void Hovered(bool _isOver)
	{
		if (OnHover != null)
		{
			OnHover(this, new OnHoverEventArgs(_isOver));
		}
	}

	public void Scrolled(float _delta)
	{
		if (OnScroll != null)
		{
			OnScroll(this, new OnScrollEventArgs(_delta));
		}
	}
}
