using UnityEngine;

/// <summary>The info popup over the HUD: a header and a text in its window (child Window with labels lblHeader and lblContent), shown or hidden.</summary>
public class NGuiWdwInfoPopup : SingletonMonoBehaviour<NGuiWdwInfoPopup>
{
	private GameObject window;

	private UILabel lblHeader;

	private UILabel lblContent;

	protected override void Awake()
	{
		base.Awake();
		window = transform.Find("Window").gameObject;
		lblHeader = transform.Find("Window/lblHeader").GetComponent<UILabel>();
		lblContent = transform.Find("Window/lblContent").GetComponent<UILabel>();
	}

	public string Header
	{
		set
		{
			lblHeader.text = value;
		}
	}

	public string Content
	{
		set
		{
			lblContent.text = value;
		}
	}

	public void Show(string _header, string _content)
	{
		Header = _header;
		Content = _content;
		window.SetActive(true);
	}

	public void Hide()
	{
		window.SetActive(false);
	}
}
