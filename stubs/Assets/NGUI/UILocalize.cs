// NGUI stand-in: a label that shows its key's text in the current language, and follows the language when it changes.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	public string key;

	protected void OnEnable()
	{
		OnLocalize();
	}

	protected void OnLocalize()
	{
		UILabel lbl = GetComponent<UILabel>();
		if (lbl != null && key != null)
		{
			lbl.text = Localization.Get(key);
		}
	}
}
