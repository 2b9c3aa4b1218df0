using UnityEngine;

/// <summary>
/// A list of text rows (children Item0, Item1, ...), each a label with an NGuiListEventReceiver: a
/// click on a row selects it (the selected row is marked "> "), the wheel moves the ScrollBar. With
/// IsLocalized a row shows its text through Localization.
/// </summary>
public class NGuiList : MonoBehaviour
{
	public Transform ScrollBar;

	public bool IsLocalized;

	protected NGuiListItem[] content = new NGuiListItem[0];

	private int selectedIdx = -1;

	protected virtual void Awake()
	{
	}

	public NGuiListItem[] GetContent()
	{
		return content;
	}

	public void SetContent(NGuiListItem[] _content)
	{
		content = _content;
		selectedIdx = -1;
		UpdateRows();
	}

	/// <summary>Selects the row at _idx (-1 for none) and tells OnSelected of a row.</summary>
	public void Select(int _idx)
	{
		selectedIdx = _idx;
		UpdateRows();
		if (_idx >= 0 && _idx < content.Length)
		{
			OnSelected(_idx, content[_idx].text);
		}
	}

	public void InternalOnClicked(int _idx, string _text)
	{
		Select(_idx);
	}

	protected virtual void OnSelected(int _idx, string _text)
	{
	}

	private void UpdateRows()
	{
		for (int i = 0; i < content.Length; i++)
		{
			Transform t = transform.Find("Item" + i);
			if (t == null)
			{
				t = new GameObject("Item" + i).transform;
				t.SetParent(transform, false);
				t.gameObject.AddComponent<UILabel>();
				t.gameObject.AddComponent<BoxCollider>();
				t.gameObject.AddComponent<NGuiListEventReceiver>().parentList = this;
			}
			t.gameObject.SetActive(true);
			t.GetComponent<NGuiListEventReceiver>().itemIdx = i;
			t.GetComponent<NGuiListEventReceiver>().text = content[i].text;
			content[i].uiLabel = t.GetComponent<UILabel>();
			content[i].uiLabel.text = (i == selectedIdx ? "> " : "") + (IsLocalized ? Localization.Get(content[i].text) : content[i].text);
			content[i].uiLabel.color = content[i].color;
		}
		for (int i = content.Length; transform.Find("Item" + i) != null; i++)
		{
			transform.Find("Item" + i).gameObject.SetActive(false);
		}
	}
}
