using UnityEngine;

/// <summary>A text field: its view gets an NGUI input, and each change of the text is told through OnChangeHandler.</summary>
public class XUiC_TextInput : XUiController
{
	private UIInput input;

	public event XUiEvent_InputOnSubmitEventHandler OnChangeHandler;

	public string Text
	{
		get { return input.value; }
		set { input.value = value; }
	}

	public override void Init()
	{
		base.Init();
		input = ViewComponent.uiTransform.gameObject.AddComponent<UIInput>();
		EventDelegate.Add(input.onChange, inputChanged);
	}

	private void inputChanged()
	{
		if (OnChangeHandler != null)
		{
			OnChangeHandler(this, input.value);
		}
	}

	/// <summary>Gives the field the keyboard focus.</summary>
	public void SetSelected()
	{
		input.isSelected = true;
	}
}
