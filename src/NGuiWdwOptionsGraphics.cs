/*
 * Drives the graphics options window. Awake looks up every slider, label, checkbox and popup under
 * the window and fills the popups from the label arrays. OnEnable then loads each control from
 * GamePrefs and from Unity's PlayerPrefs screen keys. Each popup choice is stored as the index of
 * its label in the matching array, so ApplySettings maps each shown label back to that index
 * before writing it. Slider handlers keep working values in fields that wait for Apply or OK, but
 * opacity changes are written to GamePrefs at once. Changing most settings by hand marks graphics
 * quality as 4, the last entry of aSGraphicsQuality, while picking a preset reloads every control
 * from prefs.
 */
using System;
using UnityEngine;

/// <summary>
/// Implements INGuiButtonOnClick so the OK, Cancel, Apply and Defaults buttons and the quality
/// popup all report clicks to NGuiButtonOnClick, which compares the sender against the transforms
/// stored in Awake.
/// </summary>
public class NGuiWdwOptionsGraphics : MonoBehaviour, INGuiButtonOnClick
{
	/// <summary>
	/// Unity calls this after Awake and each time the window is shown again, and NGuiButtonOnClick
	/// calls it directly after Defaults or a preset pick. It copies prefs into the controls and
	/// working fields and writes nothing back except the quality index at the end.
	/// </summary>
	protected void OnEnable()
	{
		// The popups hold labels, so each stored index is turned into its label using the same
		// array Awake filled the popup with.
		this.popGraphicsQuality.value = this.aSGraphicsQuality[GamePrefs.GetInt(EnumGamePrefs.OptionsGraphicsQuality)];
		this.nViewDistanceValue = GamePrefs.GetInt(EnumGamePrefs.OptionsViewDistance);
		// Maps view distance 5..11 onto the slider's 0..1 range in sixths, matching the 7 steps
		// set in Awake; a stored 8 gives (8 - 5) / 6 = 0.5.
		this.sldChunkViewDistance.value = ((float)this.nViewDistanceValue - 5f) / 6f;
		this.nFieldOfViewValue = GamePrefs.GetInt(EnumGamePrefs.OptionsFieldOfView);
		// Normalizes FOV to 0..1 between the two camera FOV constants, so a value halfway between
		// them gives 0.5; OnSliderFOVChange does the inverse.
		this.sldFOV.value = ((float)this.nFieldOfViewValue - (float)Constants.cMinCameraFieldOfView) / (Constants.cMaxCameraFieldOfView - Constants.cMinCameraFieldOfView);
		this.LODDistValue = GamePrefs.GetFloat(EnumGamePrefs.OptionsLODDistance);
		this.sldLODDistance.value = this.LODDistValue;
		// The label shows the fraction as a truncated percent, so 0.735 becomes 73%.
		this.lblLODValue.text = string.Format("{0}%", (int)(this.sldLODDistance.value * 100f));
		this.fGlobalOpacityBackground = GamePrefs.GetFloat(EnumGamePrefs.OptionsBackgroundGlobalOpacity);
		this.sldGOBackground.value = this.fGlobalOpacityBackground;
		this.lblGOBackgroundValue.text = string.Format("{0}%", (int)(this.sldGOBackground.value * 100f));
		this.fGlobalOpacityForeground = GamePrefs.GetFloat(EnumGamePrefs.OptionsForegroundGlobalOpacity);
		this.sldGOForeground.value = this.fGlobalOpacityForeground;
		this.lblGOForegroundValue.text = string.Format("{0}%", (int)(this.sldGOForeground.value * 100f));
		this.fHudOpacity = GamePrefs.GetFloat(EnumGamePrefs.OptionsHudOpacity);
		this.sldHudOpacity.value = this.fHudOpacity;
		// Built in the same "WxH" form as the popup items so it matches one of them, and so
		// ApplySettings can later split it on 'x'.
		string text = null;
		// Unity's own saved screen size keys are used when both exist; otherwise the first entry
		// of Screen.resolutions that meets cMinResolution is taken, and text stays null if none
		// does.
		if (PlayerPrefs.HasKey("Screenmanager Resolution Width") && PlayerPrefs.HasKey("Screenmanager Resolution Height"))
		{
			text = PlayerPrefs.GetInt("Screenmanager Resolution Width") + "x" + PlayerPrefs.GetInt("Screenmanager Resolution Height");
		}
		else
		{
			for (int i = 0; i < Screen.resolutions.Length; i++)
			{
				Resolution resolution = Screen.resolutions[i];
				if (resolution.width >= Constants.cMinResolution.x && resolution.height >= Constants.cMinResolution.y)
				{
					text = resolution.width + "x" + resolution.height;
					break;
				}
			}
		}
		this.popResolution.value = text;
		// Reads as unchecked when the key is absent; any nonzero stored value checks the box.
		this.cbxFullscreen.isChecked = (PlayerPrefs.HasKey("Screenmanager Is Fullscreen mode") && PlayerPrefs.GetInt("Screenmanager Is Fullscreen mode") != 0);
		// A stored index at or past the array length falls back to entry 0.
		this.popAA.value = this.aSOnOff[(GamePrefs.GetInt(EnumGamePrefs.OptionsAA) >= this.aSOnOff.Length) ? 0 : GamePrefs.GetInt(EnumGamePrefs.OptionsAA)];
		this.popShadows.value = this.aSShadowQuality[(GamePrefs.GetInt(EnumGamePrefs.OptionsShadowDistance) >= this.aSShadowQuality.Length) ? 0 : GamePrefs.GetInt(EnumGamePrefs.OptionsShadowDistance)];
		this.popTextureQuality.value = this.aSTextureQuality[(GamePrefs.GetInt(EnumGamePrefs.OptionsTextureQuality) >= this.aSTextureQuality.Length) ? 0 : GamePrefs.GetInt(EnumGamePrefs.OptionsTextureQuality)];
		// Here the warning shows only for texture index 0 on a 32-bit OS; OnTextureQualityChanged
		// also shows it for index 1 when the user changes the popup.
		this.lblTextureQuality32BitWarning.gameObject.SetActive(GamePrefs.GetInt(EnumGamePrefs.OptionsTextureQuality) == 0 && Constants.Is32BitOs);
		this.popReflectionQuality.value = this.aSReflectionQuality[GamePrefs.GetInt(EnumGamePrefs.OptionsReflectionQuality)];
		this.popTreeQuality.value = this.aSTreeQuality[GamePrefs.GetInt(EnumGamePrefs.OptionsTreeQuality)];
		this.popGrassDistance.value = this.aSGrassDistance[GamePrefs.GetInt(EnumGamePrefs.OptionsGrassDistance)];
		this.popMotionBlur.value = this.aSMotionBlur[GamePrefs.GetInt(EnumGamePrefs.OptionsMotionBlur)];
		// Tonemapping labels come straight from ColorCorrection_Favale, and the pref holds the
		// effect index.
		this.popTonemapping.value = ColorCorrection_Favale.GetEffectName(GamePrefs.GetInt(EnumGamePrefs.OptionsTonemapping));
		this.popWaterQuality.value = this.aSWaterQuality[GamePrefs.GetInt(EnumGamePrefs.OptionsWaterQuality)];
		this.cbxBloom.isChecked = GamePrefs.GetBool(EnumGamePrefs.OptionsBloom);
		this.cbxDOF.isChecked = GamePrefs.GetBool(EnumGamePrefs.OptionsDOF);
		this.cbxReflectedShadows.isChecked = GamePrefs.GetBool(EnumGamePrefs.OptionsReflectedShadows);
		this.cbxSunShafts.isChecked = GamePrefs.GetBool(EnumGamePrefs.OptionsSunShafts);
		this.popHudSize.value = this.aSHudSize[(GamePrefs.GetInt(EnumGamePrefs.OptionsHudSize) >= this.aSHudSize.Length) ? 0 : GamePrefs.GetInt(EnumGamePrefs.OptionsHudSize)];
		this.cbxShowCrosshair.isChecked = GamePrefs.GetBool(EnumGamePrefs.OptionsShowCrosshair);
		this.cbxShowCompass.isChecked = GamePrefs.GetBool(EnumGamePrefs.OptionsShowCompass);
		// Checked on every enable whatever the stored pref holds, so ApplySettings writes true
		// unless the user clears the box.
		this.cbxDeferredLighting.isChecked = true;
		this.cbxSSAO.isChecked = GamePrefs.GetBool(EnumGamePrefs.OptionsSSAO);
		this.cbxObjectBlur.isChecked = GamePrefs.GetBool(EnumGamePrefs.OptionsObjectBlur);
		this.popVsync.value = this.aSVsync[(GamePrefs.GetInt(EnumGamePrefs.OptionsVsync) >= this.aSVsync.Length) ? 0 : GamePrefs.GetInt(EnumGamePrefs.OptionsVsync)];
		// While a world is loaded the view distance slider stays visible but locked: its collider
		// and thumb are off, the slider and labels are dimmed to cDisabledTransparency, the
		// caption gets a leading "*", and the availability note shows. With no world all of this
		// is reversed.
		bool noWorld = GameManager.Instance.World == null;
		float alpha = (!noWorld) ? cDisabledTransparency : 1f;
		this.sldChunkViewDistance.transform.GetComponent<BoxCollider>().enabled = noWorld;
		this.sldChunkViewDistance.thumb.GetComponent<UISprite>().enabled = noWorld;
		this.sldChunkViewDistance.alpha = alpha;
		this.lblChunkViewDistance.alpha = alpha;
		this.lblViewDistance.alpha = alpha;
		// Built from the cached caption each time, so repeated enables never stack a second "*".
		this.lblChunkViewDistance.text = ((!noWorld) ? ("*" + this.sLblChunkViewDistanceText) : this.sLblChunkViewDistanceText);
		this.lblSettingsAvailability.gameObject.SetActive(!noWorld);
		// Writes back the index of the label the popup now shows, keeping pref and popup in step;
		// Array.IndexOf gives -1 if the label is not in the array.
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, Array.IndexOf(this.aSGraphicsQuality, this.popGraphicsQuality.value));
	}
	/// <summary>
	/// Runs once, before the first OnEnable. The buttons and the texture warning label are looked
	/// up with null checks; every other child is expected to exist under its fixed name.
	/// </summary>
	protected void Awake()
	{
		this.windowManager = (GUIWindowManager)UnityEngine.Object.FindObjectOfType(typeof(GUIWindowManager));
		Transform window = NGUIWindowManager.Instance.GetWindow(EnumNGUIWindow.OptionsGraphics);
		this.btnOK = window.Find("btnOk");
		if (this.btnOK != null)
		{
			// Making this object the click delegate is what routes the button to
			// NGuiButtonOnClick.
			this.btnOK.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
		}
		this.btnCancel = window.Find("btnCancel");
		if (this.btnCancel != null)
		{
			this.btnCancel.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
		}
		this.btnApply = window.Find("btnApply");
		if (this.btnApply != null)
		{
			this.btnApply.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
		}
		this.btnDefaults = window.Find("btnDefaults");
		if (this.btnDefaults != null)
		{
			this.btnDefaults.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
		}
		this.btnGraphicsQualityPopupList = window.Find("popGraphicsQuality");
		if (this.btnGraphicsQualityPopupList != null)
		{
			this.btnGraphicsQualityPopupList.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
		}
		this.lblSettingsAvailability = window.Find("lblSettingsAvailability").GetComponent<UILabel>();
		this.lblViewDistance = window.Find("lblViewDistance").GetComponent<UILabel>();
		this.lblChunkViewDistance = window.Find("lblChunkViewDistance").GetComponent<UILabel>();
		this.sldChunkViewDistance = window.Find("sldChunkViewDistance").GetComponent<UISlider>();
		// Caches the localized caption once, because OnEnable later overwrites this label's text
		// with a copy that may be starred.
		this.sLblChunkViewDistanceText = Localization.Get(this.lblChunkViewDistance.text);
		// Seven steps give slider positions 0, 1/6 … 1, one for each view distance from 5 to 11.
		this.sldChunkViewDistance.numberOfSteps = 7;
		this.lblFOVValue = window.Find("lblFOVValue").GetComponent<UILabel>();
		this.sldFOV = window.Find("sldFOV").GetComponent<UISlider>();
		this.lblGOBackgroundValue = window.Find("lblGOBackgroundValue").GetComponent<UILabel>();
		this.sldGOBackground = window.Find("sldGOBackground").GetComponent<UISlider>();
		this.lblGOForegroundValue = window.Find("lblGOForegroundValue").GetComponent<UILabel>();
		this.sldGOForeground = window.Find("sldGOForeground").GetComponent<UISlider>();
		this.lblLODValue = window.Find("lblLODValue").GetComponent<UILabel>();
		this.sldLODDistance = window.Find("sldLODDistance").GetComponent<UISlider>();
		// The HUD controls sit one level deeper, under HUDOptionsGroup.
		Transform hudOptionsGroup = window.Find("HUDOptionsGroup");
		this.lblHudOpacityValue = hudOptionsGroup.Find("lblHudOpacityValue").GetComponent<UILabel>();
		this.sldHudOpacity = hudOptionsGroup.Find("sldHudOpacity").GetComponent<UISlider>();
		this.popResolution = window.Find("popResolution").GetComponent<UIPopupList>();
		this.popVsync = window.Find("popVsync").GetComponent<UIPopupList>();
		this.popAA = window.Find("popAA").GetComponent<UIPopupList>();
		this.popShadows = window.Find("popShadows").GetComponent<UIPopupList>();
		this.popTextureQuality = window.Find("popTextureQuality").GetComponent<UIPopupList>();
		this.popReflectionQuality = window.Find("popReflectionQuality").GetComponent<UIPopupList>();
		this.popTreeQuality = window.Find("popTreeQuality").GetComponent<UIPopupList>();
		this.popGrassDistance = window.Find("popGrassDistance").GetComponent<UIPopupList>();
		this.popMotionBlur = window.Find("popMotionBlur").GetComponent<UIPopupList>();
		this.popTonemapping = window.Find("popTonemapping").GetComponent<UIPopupList>();
		this.popWaterQuality = window.Find("popWaterQuality").GetComponent<UIPopupList>();
		this.popHudSize = hudOptionsGroup.Find("popHudSize").GetComponent<UIPopupList>();
		this.popGraphicsQuality = window.Find("popGraphicsQuality").GetComponent<UIPopupList>();
		// Sends a quality change down the same path as a button click, but only while a popup list
		// is open. Values set from code with no list open, as OnEnable does, therefore do not
		// start a preset reload.
		EventDelegate.Add(this.popGraphicsQuality.onChange, () => { if (UIPopupList.isOpen) this.NGuiButtonOnClick(this.btnGraphicsQualityPopupList); });
		this.cbxFullscreen = window.Find("cbxFullscreen").GetComponent<UICheckbox>();
		this.cbxBloom = window.Find("cbxBloom").GetComponent<UICheckbox>();
		this.cbxDOF = window.Find("cbxDOF").GetComponent<UICheckbox>();
		this.cbxSunShafts = window.Find("cbxSunShafts").GetComponent<UICheckbox>();
		this.cbxDeferredLighting = window.Find("cbxDeferredLighting").GetComponent<UICheckbox>();
		this.cbxSSAO = window.Find("cbxSSAO").GetComponent<UICheckbox>();
		this.cbxObjectBlur = window.Find("cbxObjectBlur").GetComponent<UICheckbox>();
		this.cbxReflectedShadows = window.Find("cbxReflectedShadows").GetComponent<UICheckbox>();
		this.cbxShowCrosshair = hudOptionsGroup.Find("cbxShowCrosshair").GetComponent<UICheckbox>();
		this.cbxShowCompass = hudOptionsGroup.Find("cbxShowCompass").GetComponent<UICheckbox>();
		this.popResolution.items.Clear();
		// Walks Screen.resolutions backwards, so the list runs in the reverse of that array's
		// order, and skips sizes below cMinResolution.
		for (int i = Screen.resolutions.Length - 1; i >= 0; i--)
		{
			Resolution resolution = Screen.resolutions[i];
			if (resolution.width >= Constants.cMinResolution.x && resolution.height >= Constants.cMinResolution.y)
			{
				this.popResolution.items.Add(resolution.width.ToString() + "x" + resolution.height.ToString());
			}
		}
		// Every other popup gets its array's labels in array order, so an item's position equals
		// the index stored in prefs.
		this.popVsync.items.Clear();
		foreach (string item in this.aSVsync)
		{
			this.popVsync.items.Add(item);
		}
		this.popAA.items.Clear();
		foreach (string item in this.aSOnOff)
		{
			this.popAA.items.Add(item);
		}
		this.popShadows.items.Clear();
		foreach (string item in this.aSShadowQuality)
		{
			this.popShadows.items.Add(item);
		}
		this.popTextureQuality.items.Clear();
		foreach (string item in this.aSTextureQuality)
		{
			this.popTextureQuality.items.Add(item);
		}
		Transform warningLabel = window.Find("lblTextureQuality32BitWarning");
		// The warning label is optional, and the field stays unset when the child is absent.
		if (warningLabel)
		{
			this.lblTextureQuality32BitWarning = warningLabel.GetComponent<UILabel>();
		}
		this.popReflectionQuality.items.Clear();
		foreach (string item in this.aSReflectionQuality)
		{
			this.popReflectionQuality.items.Add(item);
		}
		this.popTreeQuality.items.Clear();
		foreach (string item in this.aSTreeQuality)
		{
			this.popTreeQuality.items.Add(item);
		}
		this.popGrassDistance.items.Clear();
		foreach (string item in this.aSGrassDistance)
		{
			this.popGrassDistance.items.Add(item);
		}
		this.popMotionBlur.items.Clear();
		foreach (string item in this.aSMotionBlur)
		{
			this.popMotionBlur.items.Add(item);
		}
		this.popTonemapping.items.Clear();
		// Items are added in effect order, matching the index that OnEnable and ApplySettings use.
		for (int j = 0; j < ColorCorrection_Favale.GetNumEffects(); j++)
		{
			this.popTonemapping.items.Add(ColorCorrection_Favale.GetEffectName(j));
		}
		this.popGraphicsQuality.items.Clear();
		foreach (string item in this.aSGraphicsQuality)
		{
			this.popGraphicsQuality.items.Add(item);
		}
		this.popWaterQuality.items.Clear();
		foreach (string item in this.aSWaterQuality)
		{
			this.popWaterQuality.items.Add(item);
		}
		this.popHudSize.items.Clear();
		foreach (string item in this.aSHudSize)
		{
			this.popHudSize.items.Add(item);
		}
	}
	/// <summary>
	/// Event hooks for the sliders; UIProgressBar.current is the slider whose change is being
	/// reported, and its 0..1 value is passed on.
	/// </summary>
	public void OnViewDistValueChanged()
	{
		// A manual view distance change sets graphics quality to 4, the last entry of
		// aSGraphicsQuality.
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
		this.OnSliderViewDistanceChange(UIProgressBar.current.value);
	}
	/// <summary>
	/// Hook for controls that need nothing beyond marking the quality as 4.
	/// </summary>
	public void OnCustomValueChanged()
	{
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
	}
	/// <summary>
	/// The opacity and HUD opacity hooks leave the quality pref unchanged.
	/// </summary>
	public void OnGlobalOpacityBackgroundChanged()
	{
		this.OnGlobalOpacityBackgroundChange(UIProgressBar.current.value);
	}
	public void OnGlobalOpacityForegroundChanged()
	{
		this.OnGlobalOpacityForegroundChange(UIProgressBar.current.value);
	}
	public void OnLODDistValueChanged()
	{
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
		this.OnSliderLODDistChange(UIProgressBar.current.value);
	}
	public void OnHudOpacityValueChanged()
	{
		this.OnSliderHudOpacityChange(UIProgressBar.current.value);
	}
	public void OnFOVValueChanged()
	{
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
		this.OnSliderFOVChange(UIProgressBar.current.value);
	}
	protected void OnSliderViewDistanceChange(float _v)
	{
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
		// Rounds to the nearest sixth: 0.5 gives (int)(3.0 + 0.5) + 5 = 8, and 0.6 gives
		// (int)(4.1) + 5 = 9.
		this.nViewDistanceValue = (int)(_v * 6f + 0.5f) + 5;
		this.lblViewDistance.text = string.Empty + this.nViewDistanceValue;
	}
	protected void OnGlobalOpacityBackgroundChange(float _v)
	{
		// Opacity may not go below 0.25. A lower value is pushed back onto the slider and used as
		// 0.25, so 0.1 shows 25%.
		if (_v < 0.25f)
		{
			this.sldGOBackground.value = 0.25f;
			_v = 0.25f;
		}
		this.fGlobalOpacityBackground = _v;
		this.lblGOBackgroundValue.text = string.Format("{0}%", (int)(this.fGlobalOpacityBackground * 100f));
		// The new opacity reaches XUi and GamePrefs right away, so it takes effect without Apply,
		// and Cancel does not undo it.
		XUi.Instance.BackgroundGlobalOpacity = this.fGlobalOpacityBackground;
		GamePrefs.Set(EnumGamePrefs.OptionsBackgroundGlobalOpacity, this.fGlobalOpacityBackground);
	}
	protected void OnGlobalOpacityForegroundChange(float _v)
	{
		if (_v < 0.25f)
		{
			this.sldGOForeground.value = 0.25f;
			_v = 0.25f;
		}
		this.fGlobalOpacityForeground = _v;
		this.lblGOForegroundValue.text = string.Format("{0}%", (int)(this.fGlobalOpacityForeground * 100f));
		XUi.Instance.ForegroundGlobalOpacity = this.fGlobalOpacityForeground;
		GamePrefs.Set(EnumGamePrefs.OptionsForegroundGlobalOpacity, this.fGlobalOpacityForeground);
	}
	protected void OnSliderLODDistChange(float _v)
	{
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
		// A value dragged below 0.25 is pushed back onto the slider, and the working value is
		// clamped to 0.25..1 either way.
		if (_v < 0.25f)
		{
			this.sldLODDistance.value = 0.25f;
		}
		this.LODDistValue = Mathf.Clamp(_v, 0.25f, 1f);
		this.lblLODValue.text = string.Format("{0}%", (int)(this.LODDistValue * 100f));
	}
	protected void OnSliderHudOpacityChange(float _v)
	{
		// Clamped to 0..1 and written to GamePrefs at once; ApplySettings writes the same field
		// again.
		this.fHudOpacity = Mathf.Clamp01(_v);
		this.lblHudOpacityValue.text = string.Format("{0}%", (int)(this.fHudOpacity * 100f));
		GamePrefs.Set(EnumGamePrefs.OptionsHudOpacity, this.fHudOpacity);
	}
	protected void OnSliderFOVChange(float _v)
	{
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
		// Inverse of the OnEnable mapping, but it truncates instead of rounding, so a slider
		// position just short of a whole degree yields the degree below.
		this.nFieldOfViewValue = Constants.cMinCameraFieldOfView + (int)(_v * (Constants.cMaxCameraFieldOfView - Constants.cMinCameraFieldOfView));
		this.lblFOVValue.text = string.Empty + this.nFieldOfViewValue;
	}
	public void OnTextureQualityChanged()
	{
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
		// Finds the chosen label's index and shows the 32-bit warning for indexes 0 and 1 on a
		// 32-bit OS; if no label matches, the warning stays as it was.
		for (int i = 0; i < this.aSTextureQuality.Length; i++)
		{
			if (this.aSTextureQuality[i].Equals(this.popTextureQuality.value))
			{
				this.lblTextureQuality32BitWarning.gameObject.SetActive(i < 2 && Constants.Is32BitOs);
				break;
			}
		}
	}
	public void TurnOffPauseScreenEffect()
	{
		GameManager.Instance.SetPauseWindowEffects(false);
	}
	/// <summary>
	/// Writes every control back to prefs and applies some settings at once. Each popup is handled
	/// the same way: find the index of its shown label in its array and store that index. A label
	/// with no match leaves the pref unchanged.
	/// </summary>
	private void ApplySettings()
	{
		string text = this.popResolution.value;
		// A null or empty resolution, as when OnEnable found no qualifying size, skips the screen
		// change and the fullscreen flag.
		if (!string.IsNullOrEmpty(text))
		{
			// "1920x1080" splits into "1920" and "1080", which are saved under Unity's own screen
			// keys so that OnEnable reads them back next time.
			string[] widthAndHeight = this.popResolution.value.Split(new char[]
			{
				'x'
			});
			int width = int.Parse(widthAndHeight[0].Trim());
			int height = int.Parse(widthAndHeight[1].Trim());
			PlayerPrefs.SetInt("Screenmanager Resolution Width", width);
			PlayerPrefs.SetInt("Screenmanager Resolution Height", height);
			Screen.SetResolution(width, height, this.cbxFullscreen.isChecked);
			// Windows are recentred for the new size straight after the resolution request.
			this.windowManager.RecenterAllWindows(width, height);
			PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", (!this.cbxFullscreen.isChecked) ? 0 : 1);
		}
		for (int i = 0; i < this.aSVsync.Length; i++)
		{
			if (this.aSVsync[i].Equals(this.popVsync.value))
			{
				GamePrefs.Set(EnumGamePrefs.OptionsVsync, i);
				// Each label's position is the value passed to QualitySettings.vSyncCount.
				QualitySettings.vSyncCount = i;
				break;
			}
		}
		for (int j = 0; j < this.aSOnOff.Length; j++)
		{
			if (this.aSOnOff[j].Equals(this.popAA.value))
			{
				GamePrefs.Set(EnumGamePrefs.OptionsAA, j);
				break;
			}
		}
		for (int k = 0; k < this.aSShadowQuality.Length; k++)
		{
			if (this.aSShadowQuality[k].Equals(this.popShadows.value))
			{
				GamePrefs.Set(EnumGamePrefs.OptionsShadowDistance, k);
				break;
			}
		}
		for (int l = 0; l < this.aSTextureQuality.Length; l++)
		{
			if (this.aSTextureQuality[l].Equals(this.popTextureQuality.value))
			{
				GamePrefs.Set(EnumGamePrefs.OptionsTextureQuality, l);
				break;
			}
		}
		for (int m = 0; m < this.aSReflectionQuality.Length; m++)
		{
			if (this.aSReflectionQuality[m].Equals(this.popReflectionQuality.value))
			{
				GamePrefs.Set(EnumGamePrefs.OptionsReflectionQuality, m);
				// Pushes the new reflection level to PlayerReflectionProbe, together with the
				// reflected-shadows flag as stored in prefs at this point.
				PlayerReflectionProbe.SetReflectionSettings(GamePrefs.GetInt(EnumGamePrefs.OptionsReflectionQuality), GamePrefs.GetBool(EnumGamePrefs.OptionsReflectedShadows));
				break;
			}
		}
		for (int n = 0; n < this.aSTreeQuality.Length; n++)
		{
			if (this.aSTreeQuality[n].Equals(this.popTreeQuality.value))
			{
				GamePrefs.Set(EnumGamePrefs.OptionsTreeQuality, n);
				break;
			}
		}
		for (int i = 0; i < this.aSGrassDistance.Length; i++)
		{
			if (this.aSGrassDistance[i].Equals(this.popGrassDistance.value))
			{
				GamePrefs.Set(EnumGamePrefs.OptionsGrassDistance, i);
				break;
			}
		}
		for (int i = 0; i < this.aSMotionBlur.Length; i++)
		{
			if (this.aSMotionBlur[i].Equals(this.popMotionBlur.value))
			{
				GamePrefs.Set(EnumGamePrefs.OptionsMotionBlur, i);
				break;
			}
		}
		// Motion blur is applied live only when a main camera exists and carries an
		// AmplifyMotionEffect; otherwise only the pref changes.
		if (Camera.main != null)
		{
			AmplifyMotionEffect component = Camera.main.GetComponent<AmplifyMotionEffect>();
			if (component != null)
			{
				component.SetQualityLevel(GamePrefs.GetInt(EnumGamePrefs.OptionsMotionBlur));
			}
		}
		for (int i = 0; i < ColorCorrection_Favale.GetNumEffects(); i++)
		{
			if (ColorCorrection_Favale.GetEffectName(i).Equals(this.popTonemapping.value))
			{
				GamePrefs.Set(EnumGamePrefs.OptionsTonemapping, i);
				break;
			}
		}
		for (int i = 0; i < this.aSGraphicsQuality.Length; i++)
		{
			// A setting changed by hand has made the quality custom (4), which stays over the preset the popup still shows.
			if (this.aSGraphicsQuality[i].Equals(this.popGraphicsQuality.value) && GamePrefs.GetInt(EnumGamePrefs.OptionsGraphicsQuality) != 4)
			{
				GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, i);
				break;
			}
		}
		for (int i = 0; i < this.aSWaterQuality.Length; i++)
		{
			if (this.aSWaterQuality[i].Equals(this.popWaterQuality.value))
			{
				GamePrefs.Set(EnumGamePrefs.OptionsWaterQuality, i);
				// Water quality is also pushed to MeshDescription straight away.
				MeshDescription.SetWaterQuality(null, i);
				break;
			}
		}
		// Slider settings come from the working fields set by the slider handlers or loaded by
		// OnEnable, not from the sliders themselves.
		GamePrefs.Set(EnumGamePrefs.OptionsViewDistance, this.nViewDistanceValue);
		GamePrefs.Set(EnumGamePrefs.OptionsFieldOfView, this.nFieldOfViewValue);
		GamePrefs.Set(EnumGamePrefs.OptionsLODDistance, this.LODDistValue);
		GamePrefs.Set(EnumGamePrefs.OptionsBloom, this.cbxBloom.isChecked);
		GamePrefs.Set(EnumGamePrefs.OptionsDOF, this.cbxDOF.isChecked);
		GamePrefs.Set(EnumGamePrefs.OptionsReflectedShadows, this.cbxReflectedShadows.isChecked);
		GamePrefs.Set(EnumGamePrefs.OptionsSunShafts, this.cbxSunShafts.isChecked);
		for (int i = 0; i < this.aSHudSize.Length; i++)
		{
			if (this.aSHudSize[i].Equals(this.popHudSize.value))
			{
				GamePrefs.Set(EnumGamePrefs.OptionsHudSize, i);
				break;
			}
		}
		GamePrefs.Set(EnumGamePrefs.OptionsHudOpacity, this.fHudOpacity);
		GamePrefs.Set(EnumGamePrefs.OptionsShowCrosshair, this.cbxShowCrosshair.isChecked);
		GamePrefs.Set(EnumGamePrefs.OptionsShowCompass, this.cbxShowCompass.isChecked);
		GamePrefs.Set(EnumGamePrefs.OptionsDeferredLighting, this.cbxDeferredLighting.isChecked);
		GamePrefs.Set(EnumGamePrefs.OptionsSSAO, this.cbxSSAO.isChecked);
		GamePrefs.Set(EnumGamePrefs.OptionsObjectBlur, this.cbxObjectBlur.isChecked);
		// Runs after every Set above, so anything it reads from GamePrefs already holds the new
		// values; Save then persists them.
		GameOptionsManager.ApplyAllOptions();
		GamePrefs.Instance.Save();
		// Re-pushes both opacities from prefs, and only when an XUi instance exists.
		if (XUi.Instance != null)
		{
			XUi.Instance.BackgroundGlobalOpacity = GamePrefs.GetFloat(EnumGamePrefs.OptionsBackgroundGlobalOpacity);
			XUi.Instance.ForegroundGlobalOpacity = GamePrefs.GetFloat(EnumGamePrefs.OptionsForegroundGlobalOpacity);
		}
	}
	/// <summary>
	/// Compares the clicked transform with those found in Awake; an unknown transform does nothing.
	/// </summary>
	public void NGuiButtonOnClick(Transform _t)
	{
		if (_t == this.btnOK)
		{
			this.ApplySettings();
			this.windowManager.Close(EnumNGUIWindow.OptionsGraphics.ToString());
			this.windowManager.Open(EnumNGUIWindow.OptionsSelect.ToString(), true, false);
		}
		else if (_t == this.btnCancel)
		{
			// Cancel closes without ApplySettings, so the working fields are dropped. Values the
			// handlers already wrote to GamePrefs, such as the opacities and the quality 4 mark,
			// remain.
			this.windowManager.Close(EnumNGUIWindow.OptionsGraphics.ToString());
			this.windowManager.Open(EnumNGUIWindow.OptionsSelect.ToString(), true, false);
		}
		else if (_t == this.btnApply)
		{
			this.ApplySettings();
		}
		else if (_t == this.btnDefaults)
		{
			// Resets the graphics prefs, then OnEnable reloads the controls from them before
			// ApplySettings writes the controls back. In the other order, the old control values
			// would overwrite the reset.
			GameOptionsManager.ResetGameOptions(GameOptionsManager.ResetType.Graphics);
			this.OnEnable();
			this.ApplySettings();
		}
		else if (_t == this.btnGraphicsQualityPopupList)
		{
			// Stores the picked preset's index before SetGraphicsQuality runs; OnEnable then
			// refreshes every control from prefs.
			for (int i = 0; i < this.aSGraphicsQuality.Length; i++)
			{
				if (this.aSGraphicsQuality[i].Equals(this.popGraphicsQuality.value))
				{
					GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, i);
					break;
				}
			}
			GameOptionsManager.SetGraphicsQuality();
			this.OnEnable();
		}
	}
	/// <summary>
	/// Alpha for the view distance controls while a world is loaded.
	/// </summary>
	private const float cDisabledTransparency = 0.35f;
	private GUIWindowManager windowManager;
	private Transform btnOK;
	private Transform btnCancel;
	private Transform btnApply;
	private Transform btnDefaults;
	private Transform btnGraphicsQualityPopupList;
	/// <summary>
	/// Each label's position is the index stored in its pref, and popup values are matched back by
	/// string equality, so labels within one array must stay distinct and keep their order.
	/// </summary>
	private string[] aSVsync = new string[]
	{
		"关闭",
		"打开",
		"一半"
	};
	private string[] aSOnOff = new string[]
	{
		"关闭",
		"开"
	};
	private string[] aSShadowQuality = new string[]
	{
		"无阴影",
		"低",
		"中",
		"高",
		"最高"
	};
	/// <summary>
	/// Index 0 alone triggers the 32-bit warning in OnEnable; OnTextureQualityChanged also warns
	/// for index 1, "1/2".
	/// </summary>
	private string[] aSTextureQuality = new string[]
	{
		"全部",
		"1/2",
		"1/4",
		"1/8"
	};
	private string[] aSReflectionQuality = new string[]
	{
		"关闭",
		"低",
		"中",
		"高",
		"最高"
	};
	private string[] aSTreeQuality = new string[]
	{
		"低",
		"中",
		"高",
		"最高"
	};
	private string[] aSGrassDistance = new string[]
	{
		"近",
		"普通",
		"远",
		"非常远"
	};
	private string[] aSMotionBlur = new string[]
	{
		"关闭",
		"快",
		"普通",
		"高质量"
	};
	/// <summary>
	/// The last entry, index 4, is the value every manual change writes to OptionsGraphicsQuality.
	/// </summary>
	private string[] aSGraphicsQuality = new string[]
	{
		"低",
		"中等",
		"高",
		"最高",
		"自定义"
	};
	private string[] aSWaterQuality = new string[]
	{
		"低",
		"高"
	};
	private UISlider sldChunkViewDistance;
	private UISlider sldFOV;
	private UISlider sldHudOpacity;
	private UISlider sldGOBackground;
	private UISlider sldGOForeground;
	private UISlider sldLODDistance;
	private UILabel lblSettingsAvailability;
	private UILabel lblViewDistance;
	private UILabel lblChunkViewDistance;
	private UILabel lblFOVValue;
	private UILabel lblGOBackgroundValue;
	private UILabel lblGOForegroundValue;
	private UILabel lblLODValue;
	private UILabel lblHudOpacityValue;
	private UILabel lblTextureQuality32BitWarning;
	private UIPopupList popResolution;
	private UIPopupList popVsync;
	private UIPopupList popAA;
	private UIPopupList popShadows;
	private UIPopupList popTextureQuality;
	private UIPopupList popReflectionQuality;
	private UIPopupList popTreeQuality;
	private UIPopupList popGrassDistance;
	private UIPopupList popMotionBlur;
	private UIPopupList popTonemapping;
	private UIPopupList popWaterQuality;
	private UIPopupList popHudSize;
	private UIPopupList popGraphicsQuality;
	private UICheckbox cbxFullscreen;
	private UICheckbox cbxBloom;
	private UICheckbox cbxDOF;
	private UICheckbox cbxSunShafts;
	private UICheckbox cbxDeferredLighting;
	private UICheckbox cbxSSAO;
	private UICheckbox cbxObjectBlur;
	private UICheckbox cbxReflectedShadows;
	private UICheckbox cbxShowCrosshair;
	private UICheckbox cbxShowCompass;
	/// <summary>
	/// Working values held between load and apply: view distance is 5..11, LOD 0.25..1 once its
	/// slider has moved, the global opacities 0.25..1 after a change, and HUD opacity 0..1.
	/// </summary>
	private int nFieldOfViewValue;
	private int nViewDistanceValue;
	private float LODDistValue;
	private float fGlobalOpacityBackground;
	private float fGlobalOpacityForeground;
	private float fHudOpacity;
	private string[] aSHudSize = new string[]
	{
		"小",
		"中等",
		"大"
	};
	/// <summary>
	/// Localized caption cached in Awake and reused by each OnEnable.
	/// </summary>
	private string sLblChunkViewDistanceText;
}
