using UnityEngine;

public partial class NGuiWdwOptionsControls
{
	/// <summary>
	/// Rebuilds the control grid: one row a key binding, cloned from the Control row, with the
	/// control's name and its primary or secondary key; btns maps each row to its binding index.
	/// </summary>
	private void CreateControlEntries()
	{
		controlGrid = goControl.transform.parent;
		foreach (Transform row in btns.Keys)
		{
			Destroy(row.gameObject);
		}
		btns.Clear();
		for (int i = 0; i < CustomInputs.Instance.Bindings.Count; i++)
		{
			CustomInputs.KeyBinding binding = CustomInputs.Instance.Bindings[i];
			GameObject row = Instantiate(goControl);
			row.name = binding.name;
			row.transform.SetParent(controlGrid, false);
			row.SetActive(true);
			row.transform.FindChild("lblName").GetComponent<UILabel>().text = Localization.Get(binding.name);
			row.transform.FindChild("lblValue").GetComponent<UILabel>().text = (isPrimaryButtonSet ? binding.primary : binding.secondary).ToString();
			row.transform.FindChild("Highlight").gameObject.SetActive(false);
			row.transform.FindChild("btnKey").GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
			btns.Add(row.transform, i);
		}
		repositionControls = true;
	}
}
