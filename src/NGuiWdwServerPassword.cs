using System;
using UnityEngine;

/// <summary>
/// Asks for a server's password: Submit closes the window and hands the typed password on, Cancel
/// closes it and says so. The wrong-password notice shows when the window is opened again after a
/// rejected password.
/// </summary>
public class NGuiWdwServerPassword : MonoBehaviour, INGuiButtonOnClick
{
	private UIInput inputPassword;

	private Transform btnSubmit;

	private Transform btnCancel;

	private Transform lblWrongPassword;

	private Action<string> onSubmit;

	private Action onCancel;

	protected void Awake()
	{
		inputPassword = transform.Find("edtPassword").GetComponent<UIInput>();
		btnSubmit = transform.Find("btnSubmit");
		btnCancel = transform.Find("btnCancel");
		lblWrongPassword = transform.Find("lblWrongPassword");
		btnSubmit.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
		btnCancel.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
	}

	public void SetPasswordWindow(bool _bWrongPassword, string _password, Action<string> _onSubmit, Action _onCancel)
	{
		lblWrongPassword.gameObject.SetActive(_bWrongPassword);
		inputPassword.value = _password;
		onSubmit = _onSubmit;
		onCancel = _onCancel;
	}

	public void NGuiButtonOnClick(Transform _t)
	{
		GameManager.Instance.windowManager.Close(EnumNGUIWindow.ServerPassword.ToString());
		if (_t == btnSubmit)
		{
			onSubmit(inputPassword.value);
		}
		else if (_t == btnCancel)
		{
			onCancel();
		}
	}
}
