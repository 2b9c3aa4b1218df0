/// <summary>
/// One entry of an NGuiActionList: its text, icon, tooltip and columns, whether it can be picked,
/// and what selecting or double-clicking it does.
/// </summary>
public class NGuiAction
{
	public delegate void OnSelectActionDelegate(bool _bSelected);

	public delegate void OnDoubleClickActionDelegate();

	public string Text { get; private set; }

	public string Icon { get; private set; }

	public string Tooltip { get; private set; }

	public bool IsEnabled { get; private set; }

	public EnumControls Hotkey { get; private set; }

	/// <summary>The list that shows this action, told when it changes.</summary>
	internal NGuiActionList Owner;

	private OnSelectActionDelegate selectActionDelegate;

	private OnDoubleClickActionDelegate doubleClickActionDelegate;

	public NGuiAction(string _text, string _icon, bool _bEnabled)
	{
		Text = _text;
		Icon = _icon;
		IsEnabled = _bEnabled;
	}

	public NGuiAction(string _text, EnumControls _hotkey) : this(_text, null, true)
	{
		Hotkey = _hotkey;
	}

	public NGuiAction SetTooltip(string _tooltip)
	{
		Tooltip = _tooltip;
		return this;
	}

	public NGuiAction SetSelectActionDelegate(OnSelectActionDelegate _delegate)
	{
		selectActionDelegate = _delegate;
		return this;
	}

	public NGuiAction SetDoubleClickActionDelegate(OnDoubleClickActionDelegate _delegate)
	{
		doubleClickActionDelegate = _delegate;
		return this;
	}

	public void SetEnabled(bool _bEnabled)
	{
		IsEnabled = _bEnabled;
		UpdateUI();
	}

	public void SetText(string _text)
	{
		Text = _text;
		UpdateUI();
	}

	/// <summary>Shows the action's current state in its list row.</summary>
	public void UpdateUI()
	{
		if (Owner != null)
		{
			Owner.UpdateRow(this);
		}
	}

	/// <summary>Columns shown after the text and icon; a plain action has none.</summary>
	public virtual int GetColumnCount()
	{
		return 0;
	}

	public virtual string GetColumnText(int _col)
	{
		return null;
	}

	public virtual string GetColumnIcon(int _col)
	{
		return null;
	}

	internal void OnSelect(bool _bSelected)
	{
		if (selectActionDelegate != null)
		{
			selectActionDelegate(_bSelected);
		}
	}

	internal void OnDoubleClick()
	{
		if (doubleClickActionDelegate != null)
		{
			doubleClickActionDelegate();
		}
	}
}
