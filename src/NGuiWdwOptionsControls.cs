/*
 * Runs the controls options window: mouse sensitivity, invert mouse, controller support and key
 * bindings. Awake finds the widgets, routes button clicks to NGuiButtonOnClick and registers the
 * window with CustomInputs. Widget edits stay local until applyChanges writes them to GamePrefs
 * and saves them along with the key configuration. Rebinding works as a small state machine.
 * Clicking a binding row sets lastBindingIndex and isInput, and OnGUI then forwards key events to
 * CustomInputs for the primary or secondary column. ControlOnSet ends the wait and flags the grid
 * for repositioning in LateUpdate. windowManager.IsInputLocked stays true while the window is
 * enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class NGuiWdwOptionsControls : MonoBehaviour, INGuiButtonOnClick
{

	private GUIWindowManager windowManager;

	private Transform btnOk;
	private Transform btnCancel;
	private Transform btnApply;
	private Transform btnDefaults;
	private Transform btnMouse;
	private Transform btnJoystick;

	private UISlider sldMouseSensitivity;
	private UILabel lblmouseSensitivityValue;
	private UICheckbox cbInvertMouse;
	private UICheckbox cbControllerSupport;

	//state for input value
	private int lastBindingIndex;
	private bool isInput = false;
	/// <summary>
	/// Set by ControlOnSet and cleared by LateUpdate, so the grid is repositioned once after the
	/// entries are rebuilt.
	/// </summary>
	private bool repositionControls = false;
	private Transform controlGrid;
	/// <summary>
	/// Pending sensitivity; only applyChanges writes it to GamePrefs, so Cancel discards it.
	/// </summary>
	private float tempSliderMouseSense = 0.0f;
	//contains gameobject to binding index reference
	private Dictionary<Transform, int> btns = new Dictionary<Transform, int>();
	//true for primary buttons
	private bool isPrimaryButtonSet = true;

	GameObject goControl;
	GameObject goHeader;

	//	Use this for initialization
	protected void Awake()
	{
		windowManager = (GUIWindowManager)FindObjectOfType(typeof(GUIWindowManager));

		Transform windowT = NGUIWindowManager.Instance.GetWindow(EnumNGUIWindow.OptionsControls);
		repositionControls = false;
		isInput = false;
		// -1 means no binding is waiting for a key; OnGUI forwards keys only when the index is
		// above -1.
		lastBindingIndex = -1;

		SetUpClickHandler("btnOk", ref btnOk);
		SetUpClickHandler("btnApply", ref btnApply);
		SetUpClickHandler("btnCancel", ref btnCancel);
		SetUpClickHandler("btnDefaults", ref btnDefaults);
		SetUpClickHandler("btnMouse", ref btnMouse);
		SetUpClickHandler("btnJoystick", ref btnJoystick);

		lblmouseSensitivityValue = windowT.FindInChilds("lblMouseSensitivityValue").GetComponent<UILabel>();
		sldMouseSensitivity = windowT.FindInChilds("sldMouseSensitivity").GetComponent<UISlider>();
		// The slider snaps to 200 discrete positions.
		sldMouseSensitivity.numberOfSteps = 200;
		cbInvertMouse = windowT.FindInChilds("cbxInvertMouse").GetComponent<UICheckbox>();
		cbControllerSupport = windowT.FindInChilds("cbxControllerSupport").GetComponent<UICheckbox>();

		// Registers this window with CustomInputs; a finished binding is reported back through
		// ControlOnSet.
		CustomInputs.Instance.ControlWindow = this;

		goControl = windowT.FindInChilds("Control").gameObject;
		goHeader = windowT.FindInChilds("Header").gameObject;
	}

	/// <summary>
	/// Each GUI event is forwarded while waiting; only ControlOnSet clears isInput and lastBindingIndex
	/// to end the wait.
	/// </summary>
	protected void OnGUI()
	{
		//isInput is true when the control buttons have been pressed, we want the next key entered to be new control key
		if (isInput && lastBindingIndex > -1)
		{
			//call custom inputs to set the new control key
			if (isPrimaryButtonSet)
				CustomInputs.Instance.SetControlPrimary(Event.current.keyCode, lastBindingIndex);
			else
				CustomInputs.Instance.SetControlSecondary(Event.current.keyCode, lastBindingIndex);
		}
	}

	protected void LateUpdate()
	{
		if (controlGrid != null && repositionControls)
		{
			controlGrid.GetComponent<UIGrid>().Reposition();
			repositionControls = false;
		}
	}

	protected void OnEnable()
	{
		// check values from GamePrefs
		cbInvertMouse.isChecked = GamePrefs.GetBool(EnumGamePrefs.OptionsInvertMouse);
		cbControllerSupport.isChecked = GamePrefs.GetBool(EnumGamePrefs.OptionsAllowController);

		// Each opening reloads the widgets from GamePrefs, dropping any unapplied edits.
		tempSliderMouseSense = GamePrefs.GetFloat(EnumGamePrefs.OptionsMouseSensitivity);
		sldMouseSensitivity.value = tempSliderMouseSense;
		CreateControlEntries();

		//lock user input
		windowManager.IsInputLocked = true;
	}

	protected void OnDisable()
	{
		//unlock user input
		windowManager.IsInputLocked = false;
	}

	public void OnSliderMouseSensitivityChange()
	{
		tempSliderMouseSense = sldMouseSensitivity.value;
		updateMouseSenseTxt();
	}

	private void updateMouseSenseTxt()
	{
		// Two decimals, e.g. 0.5 shows as "0.50".
		lblmouseSensitivityValue.text = "" + tempSliderMouseSense.ToString("0.00");
	}

	protected void applyChanges()
	{
		// Prefs are set first, then saved with the key configuration, and only then is
		// PlayerMoveController told to refresh, so it sees the new values.
		GamePrefs.Set(EnumGamePrefs.OptionsMouseSensitivity, tempSliderMouseSense);
		GamePrefs.Set(EnumGamePrefs.OptionsInvertMouse, cbInvertMouse.isChecked);
		GamePrefs.Set(EnumGamePrefs.OptionsAllowController, cbControllerSupport.isChecked);

		CustomInputs.Instance.SaveKeyConfig();
		GamePrefs.Instance.Save();

		PlayerMoveController.UpdateControlsOptions();
	}

	/// <summary>
	/// Looks the named button up in the OptionsControls window and makes this window its click
	/// delegate.
	/// </summary>
	protected void SetUpClickHandler(string name, ref Transform trans)
	{
		Transform window = NGUIWindowManager.Instance.GetWindow(EnumNGUIWindow.OptionsControls);
		trans = window.FindInChilds(name).transform;

		if (trans != null)
		{
			trans.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
		}
	}

	/// <summary>
	/// Rebuilding the entries shows the new binding and replaces the row that showed the prompt.
	/// </summary>
	public void ControlOnSet(int index, string value)
	{
		CreateControlEntries();
		isInput = false;
		lastBindingIndex = -1;
		repositionControls = true;
	}

	public void NGuiButtonOnClick(Transform _t)
	{
		// Cached button transforms are matched first; any other transform is treated as the button
		// of a binding row.
		if (_t == btnOk)
		{
			applyChanges();
			windowManager.Close(EnumNGUIWindow.OptionsControls.ToString());
			windowManager.Open(EnumNGUIWindow.OptionsSelect.ToString(), true, false);
		}
		else if (_t == btnApply)
		{
			applyChanges();
		}
		else if (_t == btnCancel)
		{
			// Cancel closes without applyChanges, so nothing edited since the last apply is saved.
			windowManager.Close(EnumNGUIWindow.OptionsControls.ToString());
			windowManager.Open(EnumNGUIWindow.OptionsSelect.ToString(), true, false);
		}
		else if (_t == btnDefaults)
		{
			GameOptionsManager.ResetGameOptions(GameOptionsManager.ResetType.Controls);
			// OnEnable reloads the widgets from the reset prefs before applyChanges saves them; it
			// also sets IsInputLocked again.
			OnEnable();
			applyChanges();
		}
		else if (_t == btnMouse)
		{
			// Mouse selects the primary binding column and Joystick the secondary one; the entries
			// are rebuilt to show that column.
			isPrimaryButtonSet = true;
			CreateControlEntries();
		}
		else if (_t == btnJoystick)
		{
			isPrimaryButtonSet = false;
			CreateControlEntries();
		}
		else
		{
			// The row's parent must be a key in btns, otherwise the lookup throws. The label then
			// shows the localized prompt with the highlight on until ControlOnSet rebuilds the
			// entries.
			lastBindingIndex = btns[_t.parent];
			_t.parent.FindChild("lblValue").GetComponent<UILabel>().text = Localization.Get("lblPressBtn");
			_t.parent.FindChild("Highlight").gameObject.SetActive(true);

			isInput = true;
			CustomInputs.Instance.startKeyConfig();
		}
	}
}
