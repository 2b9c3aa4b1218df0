using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// A list of NGuiActions shown as rows (children Item0, Item1, ...): an empty slot hides its row,
/// a disabled action's row takes no clicks, the selected row is marked "> ". A click selects the
/// row's action, a double-click runs it, hovering shows its tooltip.
/// </summary>
public class NGuiActionList : MonoBehaviour
{
	public readonly List<NGuiAction> Actions = new List<NGuiAction>();

	public int Count => Actions.Count;

	public int SelectedIdx { get; private set; } = -1;

	public NGuiAction Selected => SelectedIdx >= 0 && SelectedIdx < Actions.Count ? Actions[SelectedIdx] : null;

	public void Add(NGuiAction _action)
	{
		Actions.Add(null);
		SetAt(Actions.Count - 1, _action);
	}

	public void AddEmpty(int _count)
	{
		for (int i = 0; i < _count; i++)
		{
			Add(null);
		}
	}

	public void SetAt(int _idx, NGuiAction _action)
	{
		Actions[_idx] = _action;
		if (_action != null)
		{
			_action.Owner = this;
		}
		UpdateRow(_idx);
	}

	/// <summary>Selects the action at _idx (-1 for none): the old one hears it is deselected, the new one that it is selected.</summary>
	public void Select(int _idx)
	{
		NGuiAction old = Selected;
		SelectedIdx = _idx;
		if (old != null && old != Selected)
		{
			old.OnSelect(false);
		}
		Reposition();
		if (Selected != null)
		{
			Selected.OnSelect(true);
		}
	}

	public void Reposition()
	{
		for (int i = 0; i < Actions.Count; i++)
		{
			UpdateRow(i);
		}
	}

	internal void UpdateRow(NGuiAction _action)
	{
		for (int i = 0; i < Actions.Count; i++)
		{
			if (Actions[i] == _action)
			{
				UpdateRow(i);
			}
		}
	}

	private void UpdateRow(int _idx)
	{
		GameObject row = Row(_idx);
		NGuiAction a = Actions[_idx];
		row.SetActive(a != null);
		if (a == null)
		{
			return;
		}
		StringBuilder sb = new StringBuilder(_idx == SelectedIdx ? "> " : "").Append(a.Text);
		AppendIcon(sb, a.Icon);
		for (int c = 0; c < a.GetColumnCount(); c++)
		{
			AppendIcon(sb.Append(" | ").Append(a.GetColumnText(c)), a.GetColumnIcon(c));
		}
		row.GetComponent<UILabel>().text = sb.ToString();
		row.GetComponent<BoxCollider>().enabled = a.IsEnabled;
	}

	private static void AppendIcon(StringBuilder _sb, string _icon)
	{
		if (_icon != null)
		{
			_sb.Append('(').Append(_icon).Append(')');
		}
	}

	private GameObject Row(int _idx)
	{
		Transform t = transform.Find("Item" + _idx);
		if (t != null)
		{
			return t.gameObject;
		}
		GameObject go = new GameObject("Item" + _idx);
		go.transform.SetParent(transform, false);
		go.AddComponent<UILabel>();
		go.AddComponent<BoxCollider>();
		NGuiEventListener listener = NGuiEventListener.Get(go);
		listener.onClick = _go => Select(_idx);
		listener.onDoubleClick = _go => Actions[_idx].OnDoubleClick();
		listener.onTooltip = (_go, _show) => NGuiTooltip.ShowText(_show ? Actions[_idx].Tooltip : null);
		return go;
	}
}
