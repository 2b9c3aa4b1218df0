using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game options of a new game, on pages (the panel's children, one shown at a time). Each
/// option is a child named after its EnumGamePrefs with an input, a popup or a checkbox; the
/// panel shows the prefs in them and takes edits back into the prefs.
/// </summary>
public class MonoGameOptionPanel : MonoBehaviour
{
	private int currentPage;

	protected void OnEnable()
	{
		ShowPage(currentPage);
		foreach ((Transform t, EnumGamePrefs pref) in Options())
		{
			if (t.GetComponent<UIInput>() != null)
			{
				t.GetComponent<UIInput>().value = GamePrefs.GetString(pref);
			}
			else if (t.GetComponent<UIPopupList>() != null)
			{
				t.GetComponent<UIPopupList>().value = GamePrefs.GetString(pref);
			}
			else if (t.GetComponent<UICheckbox>() != null)
			{
				t.GetComponent<UICheckbox>().isChecked = GamePrefs.GetBool(pref);
			}
		}
	}

	/// <summary>An option's input was typed into: its value becomes the pref.</summary>
	protected void OnInput(string _text)
	{
		ReadOptions();
	}

	private void ReadOptions()
	{
		foreach ((Transform t, EnumGamePrefs pref) in Options())
		{
			if (t.GetComponent<UIInput>() != null)
			{
				GamePrefs.SetObject(pref, t.GetComponent<UIInput>().value);
			}
			else if (t.GetComponent<UIPopupList>() != null)
			{
				GamePrefs.SetObject(pref, t.GetComponent<UIPopupList>().value);
			}
			else if (t.GetComponent<UICheckbox>() != null)
			{
				GamePrefs.SetObject(pref, t.GetComponent<UICheckbox>().isChecked);
			}
		}
	}

	public void SaveGameOptions()
	{
		ReadOptions();
		GamePrefs.Instance.Save();
	}

	public void ResetToDefaults()
	{
		foreach ((Transform _, EnumGamePrefs pref) in Options())
		{
			GamePrefs.SetObject(pref, GamePrefs.GetDefault(pref));
		}
		OnEnable();
	}

	/// <summary>The options: the children named after a pref.</summary>
	private IEnumerable<(Transform, EnumGamePrefs)> Options()
	{
		foreach (Transform t in GetComponentsInChildren<Transform>(true))
		{
			if (Enum.TryParse(t.name, out EnumGamePrefs pref))
			{
				yield return (t, pref);
			}
		}
	}

	public void PreviousPage()
	{
		ShowPage(currentPage - 1);
	}

	public void NextPage()
	{
		ShowPage(currentPage + 1);
	}

	private void ShowPage(int _page)
	{
		currentPage = Mathf.Clamp(_page, 0, transform.childCount - 1);
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(i == currentPage);
		}
	}
}
