using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

/// <summary>The XUi root; it holds the opacities of the background and foreground of all windows, from the saved options at start.</summary>
public class XUi : MonoBehaviour
{
	public static XUi Instance;

	public float BackgroundGlobalOpacity;

	public float ForegroundGlobalOpacity;

	public List<XUiWindowGroup> WindowGroups = new List<XUiWindowGroup>();

	public XUiM_PlayerEquipment PlayerEquipment = new XUiM_PlayerEquipment();

	protected void Awake()
	{
		Instance = this;
		BackgroundGlobalOpacity = GamePrefs.GetFloat(EnumGamePrefs.OptionsBackgroundGlobalOpacity);
		ForegroundGlobalOpacity = GamePrefs.GetFloat(EnumGamePrefs.OptionsForegroundGlobalOpacity);
	}

	/// <summary>Reads the window groups of Data/Config/XUi and hands them to the window manager, closed.</summary>
	protected void Start()
	{
		foreach (string file in Directory.GetFiles(Path.Combine(Application.dataPath, "Data", "Config", "XUi"), "*.xml"))
		{
			foreach (XElement element in XDocument.Load(file).Root.Elements("window_group"))
			{
				XUiWindowGroup group = new XUiWindowGroup(element.Attribute("name").Value);
				group.Controller = newController(element);
				group.Controller.windowGroup = group;
				foreach (XElement child in element.Elements())
				{
					parseView(child, group.Controller, group);
				}
				group.Controller.Init();
				group.setWindowsActive(false);
				WindowGroups.Add(group);
				GameManager.Instance.windowManager.Add(group);
			}
		}
	}

	public XUiWindowGroup FindWindowGroupByName(string _name)
	{
		return WindowGroups.Find(g => g.id == _name);
	}

	private static XUiController newController(XElement _element)
	{
		XAttribute name = _element.Attribute("controller");
		return name == null ? new XUiController() : (XUiController)Activator.CreateInstance(typeof(XUi).Assembly.GetType(name.Value, true));
	}

	/// <summary>
	/// Makes the view of one element with its controller: each attribute goes to the view's
	/// ParseAttribute, or, written {name}, becomes a binding of the nearest controller named by a
	/// controller attribute; a grid repeats its child element.
	/// </summary>
	private static XUiController parseView(XElement _element, XUiController _parent, XUiWindowGroup _group)
	{
		string id = (string)_element.Attribute("name") ?? _element.Name.LocalName;
		XUiView view;
		switch (_element.Name.LocalName)
		{
			case "window": view = new XUiV_Window(id); break;
			case "label": view = new XUiV_Label(id); break;
			case "sprite": view = new XUiV_Sprite(id); break;
			case "button": view = new XUiV_Button(id); break;
			case "texture": view = new XUiV_Texture(id); break;
			case "panel": view = new XUiV_Panel(id); break;
			case "grid": view = new XUiV_Grid(id); break;
			default: view = new XUiView(id); break;
		}
		XUiController controller = newController(_element);
		controller.parent = _parent;
		controller.windowGroup = _group;
		controller.ViewComponent = view;
		view.Controller = controller;
		_parent.children.Add(controller);
		XUiController owner = controller;
		while (owner.GetType() == typeof(XUiController) && owner.parent != null)
		{
			owner = owner.parent;
		}
		foreach (XAttribute attribute in _element.Attributes())
		{
			string name = attribute.Name.LocalName;
			string value = attribute.Value;
			if (name == "name" || name == "controller")
			{
				continue;
			}
			if (value.StartsWith("{") && value.EndsWith("}"))
			{
				owner.bindings.Add(new BindingItem(value.Substring(1, value.Length - 2), view, name));
			}
			else
			{
				view.ParseAttribute(name, value, _parent);
			}
		}
		view.InitView();
		XUiV_Grid grid = view as XUiV_Grid;
		int count = grid == null ? 1 : grid.Rows * grid.Columns;
		foreach (XElement child in _element.Elements())
		{
			for (int i = 0; i < count; i++)
			{
				XUiController made = parseView(child, controller, _group);
				if (grid != null)
				{
					made.ViewComponent.uiTransform.name += i;
				}
			}
		}
		return controller;
	}
}
