/*
 * Audio options window that keeps two copies of five volume levels and the voice-chat flag:
 * working values that the controls change, and saved values taken each time the window is enabled.
 * Every slider or checkbox change updates the working value, refreshes the percent labels and
 * writes GamePrefs at once, and overall volume also goes straight to the AudioListener. OK saves
 * the working values and Cancel writes the saved copy back, both then returning to the options
 * selection window. Apply and Defaults save and re-run OnEnable so the saved copy becomes the new
 * baseline. While a world is loaded, the mic, voice and voice-chat controls are dimmed and made
 * non-interactive.
 */
using System;
using UnityEngine;

public class NGuiWdwOptionsAudio : MonoBehaviour, INGuiButtonOnClick
{
	private GUIWindowManager windowManager;
	private Transform btnOk;
	private Transform btnCancel;
	private Transform btnApply;
	private Transform btnDefaults;
	private UISlider sldOverallVol;
	private UISlider sldAmbienceVol;
	private UISlider sldMusicVol;
	private UISlider sldMicVol;
	private UISlider sldVoiceVol;
	private UILabel lblOveralValue;
	private UILabel lblAmbienceValue;
	private UILabel lblMusicValue;
	private UILabel lblMicValue;
	private UILabel lblVoiceValue;
	private UICheckbox cbxEnableVoiceChat;
	/// <summary>
	/// Working values, changed by the controls and shown by RefreshVals.
	/// </summary>
	private float overallVol;
	private float ambienceVol;
	private float musicVol;
	private float micVol;
	private float voiceVol;
	private bool bVoiceChatEnabled;
	/// <summary>
	/// Values read in OnEnable; restoreSaved writes these back when Cancel is pressed.
	/// </summary>
	private float overallVolSaved;
	private float ambienceVolSaved;
	private float musicVolSaved;
	private float micVolSaved;
	private float voiceVolSaved;
	private bool bVoiceChatEnabledSaved;

	protected void Awake()
	{
		windowManager = (UnityEngine.Object.FindObjectOfType(typeof(GUIWindowManager)) as GUIWindowManager);
		Transform window = NGUIWindowManager.Instance.GetWindow(EnumNGUIWindow.OptionsAudio);
		btnOk = window.Find("btnOk").transform;
		if (btnOk != null)
		{
			btnOk.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
		}
		btnCancel = window.Find("btnCancel").transform;
		if (btnCancel != null)
		{
			btnCancel.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
		}
		btnApply = window.Find("btnApply").transform;
		if (btnApply != null)
		{
			btnApply.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
		}
		btnDefaults = window.Find("btnDefaults").transform;
		if (btnDefaults != null)
		{
			btnDefaults.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
		}
		lblOveralValue = window.Find("lblOveralValue").GetComponent<UILabel>();
		lblAmbienceValue = window.Find("lblAmbienceValue").GetComponent<UILabel>();
		lblMusicValue = window.Find("lblMusicValue").GetComponent<UILabel>();
		lblMicValue = window.Find("lblMicValue").GetComponent<UILabel>();
		lblVoiceValue = window.Find("lblVoiceValue").GetComponent<UILabel>();
		sldOverallVol = window.Find("sldOverallVol").GetComponent<UISlider>();
		// Zero steps keeps each slider continuous instead of snapping to fixed positions.
		sldOverallVol.numberOfSteps = 0;
		sldAmbienceVol = window.Find("sldAmbienceVol").GetComponent<UISlider>();
		sldAmbienceVol.numberOfSteps = 0;
		sldMusicVol = window.Find("sldMusicVol").GetComponent<UISlider>();
		sldMusicVol.numberOfSteps = 0;
		sldMicVol = window.Find("sldMicVol").GetComponent<UISlider>();
		sldMicVol.numberOfSteps = 0;
		sldVoiceVol = window.Find("sldVoiceVol").GetComponent<UISlider>();
		sldVoiceVol.numberOfSteps = 0;
		cbxEnableVoiceChat = window.Find("cbxEnableVoiceChat").GetComponent<UICheckbox>();
		// Each handler reads the changed value from UIProgressBar.current, so every slider needs
		// its own handler to know which preference it writes.
		EventDelegate.Add(sldOverallVol.onChange, new EventDelegate.Callback(OnSliderOverallAudioChange));
		EventDelegate.Add(sldAmbienceVol.onChange, new EventDelegate.Callback(OnSliderAmbientAudioChange));
		EventDelegate.Add(sldMusicVol.onChange, new EventDelegate.Callback(OnSliderMusicAudioChange));
		EventDelegate.Add(sldMicVol.onChange, new EventDelegate.Callback(OnSliderMicAudioChange));
		EventDelegate.Add(sldVoiceVol.onChange, new EventDelegate.Callback(OnSliderVoiceAudioChange));
		cbxEnableVoiceChat.onStateChange += new UICheckbox.OnStateChange(this.OnVoiceChatEnableChange);
	}

	protected void OnDestroy()
	{
		// Unsubscribes each slider and checkbox handler added in Awake.
		EventDelegate.Remove(this.sldOverallVol.onChange, new EventDelegate.Callback(this.OnSliderOverallAudioChange));
		EventDelegate.Remove(this.sldAmbienceVol.onChange, new EventDelegate.Callback(this.OnSliderAmbientAudioChange));
		EventDelegate.Remove(this.sldMusicVol.onChange, new EventDelegate.Callback(this.OnSliderMusicAudioChange));
		EventDelegate.Remove(this.sldMicVol.onChange, new EventDelegate.Callback(this.OnSliderMicAudioChange));
		EventDelegate.Remove(this.sldVoiceVol.onChange, new EventDelegate.Callback(this.OnSliderVoiceAudioChange));
		this.cbxEnableVoiceChat.onStateChange -= new UICheckbox.OnStateChange(this.OnVoiceChatEnableChange);
	}

	protected void OnEnable()
	{
		// Both copies start equal; a stored 0.8 gives overallVol 0.8 and overallVolSaved 0.8.
		this.overallVol = (this.overallVolSaved = GamePrefs.GetFloat(EnumGamePrefs.OptionsOverallAudioVolumeLevel));
		this.ambienceVol = (this.ambienceVolSaved = GamePrefs.GetFloat(EnumGamePrefs.OptionsAmbientVolumeLevel));
		this.musicVol = (this.musicVolSaved = GamePrefs.GetFloat(EnumGamePrefs.OptionsMusicVolumeLevel));
		this.micVol = (this.micVolSaved = GamePrefs.GetFloat(EnumGamePrefs.OptionsMicVolumeLevel));
		this.voiceVol = (this.voiceVolSaved = GamePrefs.GetFloat(EnumGamePrefs.OptionsVoiceVolumeLevel));
		bVoiceChatEnabled = (bVoiceChatEnabledSaved = GamePrefs.GetBool(EnumGamePrefs.OptionsVoiceChatEnabled));
		bool noWorld = GameManager.Instance.World == null;
		// A loaded world means 0.35 opacity for the mic, voice and voice-chat controls; with no
		// world they stay at full opacity and usable.
		float alpha = (!noWorld) ? 0.35f : 1f;
		// Labels are filled from the freshly loaded fields before the sliders and checkbox are set
		// to the same values.
		RefreshVals();
		sldOverallVol.value = this.overallVol;
		sldAmbienceVol.value = this.ambienceVol;
		sldMusicVol.value = this.musicVol;
		sldMicVol.value = this.micVol;
		sldVoiceVol.value = this.voiceVol;
		cbxEnableVoiceChat.isChecked = bVoiceChatEnabled;
		sldMicVol.transform.GetComponent<BoxCollider>().enabled = noWorld;
		sldMicVol.thumb.GetComponent<UISprite>().enabled = noWorld;
		sldVoiceVol.transform.GetComponent<BoxCollider>().enabled = noWorld;
		sldVoiceVol.thumb.GetComponent<UISprite>().enabled = noWorld;
		cbxEnableVoiceChat.transform.GetComponent<BoxCollider>().enabled = noWorld;
		cbxEnableVoiceChat.enabled = noWorld;
		sldMicVol.alpha = alpha;
		sldVoiceVol.alpha = alpha;
		cbxEnableVoiceChat.transform.FindChild("Checkmark").GetComponent<UISprite>().alpha = alpha;
		// The checkbox's UIButton is switched off whether or not a world is loaded.
		cbxEnableVoiceChat.transform.GetComponent<UIButton>().enabled = false;
	}

	protected void OnSliderOverallAudioChange()
	{
		this.overallVol = UIProgressBar.current.value;
		this.RefreshVals();
		GamePrefs.Set(EnumGamePrefs.OptionsOverallAudioVolumeLevel, this.overallVol);
		// The listener gets at most 1, while the preference keeps the slider value unclamped.
		UnityEngine.AudioListener.volume = Math.Min(this.overallVol, 1f);
	}

	protected void OnSliderAmbientAudioChange()
	{
		this.ambienceVol = UIProgressBar.current.value;
		this.RefreshVals();
		GamePrefs.Set(EnumGamePrefs.OptionsAmbientVolumeLevel, this.ambienceVol);
	}

	protected void OnSliderMusicAudioChange()
	{
		this.musicVol = UIProgressBar.current.value;
		this.RefreshVals();
		GamePrefs.Set(EnumGamePrefs.OptionsMusicVolumeLevel, this.musicVol);
	}

	protected void OnSliderMicAudioChange()
	{
		this.micVol = UIProgressBar.current.value;
		this.RefreshVals();
		GamePrefs.Set(EnumGamePrefs.OptionsMicVolumeLevel, this.micVol);
	}

	protected void OnSliderVoiceAudioChange()
	{
		this.voiceVol = UIProgressBar.current.value;
		this.RefreshVals();
		GamePrefs.Set(EnumGamePrefs.OptionsVoiceVolumeLevel, this.voiceVol);
	}

	protected void OnVoiceChatEnableChange(bool _isChecked)
	{
		bVoiceChatEnabled = _isChecked;
		RefreshVals();
		GamePrefs.Set(EnumGamePrefs.OptionsVoiceChatEnabled, bVoiceChatEnabled);
	}

	private void RefreshVals()
	{
		// Fractions become whole percents by truncation: 0.456 shows as 45%, 1.0 as 100%.
		lblOveralValue.text = string.Format("{0}%", (int)(overallVol * 100f));
		lblAmbienceValue.text = string.Format("{0}%", (int)(ambienceVol * 100f));
		lblMusicValue.text = string.Format("{0}%", (int)(musicVol * 100f));
		lblMicValue.text = string.Format("{0}%", (int)(micVol * 100f));
		lblVoiceValue.text = string.Format("{0}%", (int)(voiceVol * 100f));
		// Keeps the checkbox in step with the field, including after OnEnable reloads it.
		cbxEnableVoiceChat.isChecked = bVoiceChatEnabled;
	}

	/// <summary>
	/// Each control change has already written GamePrefs, so cancelling must write back every saved
	/// copy and persist it.
	/// </summary>
	private void restoreSaved()
	{
		GamePrefs.Set(EnumGamePrefs.OptionsOverallAudioVolumeLevel, overallVolSaved);
		// Overall volume was applied to the listener live, so the saved level is re-applied the
		// same way.
		UnityEngine.AudioListener.volume = Math.Min(overallVolSaved, 1f);
		GamePrefs.Set(EnumGamePrefs.OptionsAmbientVolumeLevel, ambienceVolSaved);
		GamePrefs.Set(EnumGamePrefs.OptionsMusicVolumeLevel, musicVolSaved);
		GamePrefs.Set(EnumGamePrefs.OptionsMicVolumeLevel, micVolSaved);
		GamePrefs.Set(EnumGamePrefs.OptionsVoiceVolumeLevel, voiceVolSaved);
		GamePrefs.Set(EnumGamePrefs.OptionsVoiceChatEnabled, bVoiceChatEnabledSaved);
		GamePrefs.Instance.Save();
	}

	private void save()
	{
		// Writes all working values again and persists them with GamePrefs.Instance.Save.
		GamePrefs.Set(EnumGamePrefs.OptionsOverallAudioVolumeLevel, overallVol);
		UnityEngine.AudioListener.volume = Math.Min(overallVol, 1f);
		GamePrefs.Set(EnumGamePrefs.OptionsAmbientVolumeLevel, ambienceVol);
		GamePrefs.Set(EnumGamePrefs.OptionsMusicVolumeLevel, musicVol);
		GamePrefs.Set(EnumGamePrefs.OptionsMicVolumeLevel, micVol);
		GamePrefs.Set(EnumGamePrefs.OptionsVoiceVolumeLevel, voiceVol);
		GamePrefs.Set(EnumGamePrefs.OptionsVoiceChatEnabled, bVoiceChatEnabled);
		GamePrefs.Instance.Save();
	}

	public void NGuiButtonOnClick(Transform _t)
	{
		if (_t == btnOk)
		{
			save();
			windowManager.Close(EnumNGUIWindow.OptionsAudio.ToString());
			// OK and Cancel both leave for the options selection window.
			windowManager.Open(EnumNGUIWindow.OptionsSelect.ToString(), true, false);
		}
		else if (_t == btnCancel)
		{
			restoreSaved();
			windowManager.Close(EnumNGUIWindow.OptionsAudio.ToString());
			windowManager.Open(EnumNGUIWindow.OptionsSelect.ToString(), true, false);
		}
		else if (_t == btnApply)
		{
			save();
			// The applied values are the new baseline that Cancel goes back to.
			OnEnable();
		}
		else if (_t == btnDefaults)
		{
			// The reset changes GamePrefs, OnEnable then reloads those defaults into fields, saved
			// copies and controls, and save persists them, so a later Cancel does not undo the
			// reset.
			GameOptionsManager.ResetGameOptions(GameOptionsManager.ResetType.Audio);
			OnEnable();
			save();
		}
	}
}
