/*
 * Wires the title, options and new-game menus. Button, Slider, Popup and Checkbox build fresh
 * component-type arrays for the scene tables. SetUpMenus links each progress bar under Windows to
 * its Thumb child and sets localization keys and label text. It connects the title panels' next
 * and back buttons through Switch and hooks sliders and popups to option handlers through Wire.
 * Last, it fills the game-mode popup and sets the title music.
 */
using System;
using UnityEngine;

/// <summary>The menus' part of the scene: what their prefabs set in the inspector.</summary>
public static partial class Scene
{
	private static Type[] Button => new[] { typeof(UIButton), typeof(NGuiButtonOnClickHandler), typeof(BoxCollider) };

	private static Type[] Slider => new[] { typeof(UISlider), typeof(BoxCollider) };

	private static Type[] Popup => new[] { typeof(UIPopupList), typeof(BoxCollider) };

	private static Type[] Checkbox => new[] { typeof(UICheckbox), typeof(BoxCollider) };

	private static void SetUpMenus()
	{
		// Passing true includes inactive objects, so bars in hidden windows get their thumb too. A
		// bar with no direct Thumb child gets null.
		foreach (UIProgressBar bar in Find("Windows").GetComponentsInChildren<UIProgressBar>(true))
		{
			bar.thumb = bar.transform.Find("Thumb");
		}
		Find("Windows/TitleMenu/Panel1/lblTitle").GetComponent<UILocalize>().key = "lblTitle";
		Find("Windows/TitleMenu/Panel1/lblLanguage").GetComponent<UILocalize>().key = "lblLanguage";
		// Panel1's next button leads to Panel2, and Panel2's back button returns to Panel1.
		Switch("Windows/TitleMenu/Panel1/btnNext", "Windows/TitleMenu/Panel1", "Windows/TitleMenu/Panel2");
		Find("Windows/TitleMenu/Panel2/lstProfiles").GetComponent<NGuiList>().ScrollBar = Find("Windows/TitleMenu/Panel2/sbProfiles").transform;
		Switch("Windows/TitleMenu/Panel2/btnBack", "Windows/TitleMenu/Panel2", "Windows/TitleMenu/Panel1");
		Wire("Windows/OptionsControls/sldMouseSensitivity", "Windows/OptionsControls", "OnSliderMouseSensitivityChange");
		Find("Windows/OptionsGraphics/lblChunkViewDistance").GetComponent<UILabel>().text = "lblChunkViewDistance";
		const string g = "Windows/OptionsGraphics";
		Wire(g + "/sldChunkViewDistance", g, "OnViewDistValueChanged");
		Wire(g + "/sldFOV", g, "OnFOVValueChanged");
		Wire(g + "/sldLODDistance", g, "OnLODDistValueChanged");
		Wire(g + "/sldGOBackground", g, "OnGlobalOpacityBackgroundChanged");
		Wire(g + "/sldGOForeground", g, "OnGlobalOpacityForegroundChanged");
		Wire(g + "/HUDOptionsGroup/sldHudOpacity", g, "OnHudOpacityValueChanged");
		Wire(g + "/popTextureQuality", g, "OnTextureQualityChanged");
		foreach (string pop in new[] { "popAA", "popShadows", "popReflectionQuality", "popTreeQuality", "popGrassDistance", "popMotionBlur", "popWaterQuality" })
		{
			Wire(g + "/" + pop, g, "OnCustomValueChanged");
		}
		// AddRange appends to whatever items the popup already holds, so running this twice would
		// list each mode twice.
		Find("Windows/NewGame/GameOptionsPanel/Page1/GameMode").GetComponent<UIPopupList>().items.AddRange(new[] { "GameModeSurvival", "GameModeCreative" });
		Find("BackgroundMusic").GetComponent<BackgroundMusicMono>().backgroundMusicClip = Resources.Load<AudioClip>("Sounds/Music/Title");
	}

	private static void Switch(string button, string current, string next)
	{
		NGuiSwitchToNextPanel s = Find(button).GetComponent<NGuiSwitchToNextPanel>();
		s.CurrentPanel = Find(current).transform;
		s.NextPanel = Find(next).transform;
	}

	/// <summary>Adds the window script's handler to the widget's onChange list, as the prefab's inspector does.</summary>
	private static void Wire(string widget, string window, string method)
	{
		GameObject w = Find(widget);
		// GetComponent(typeof(MonoBehaviour)) returns the first MonoBehaviour on the window
		// object, so the handler named by method has to be on that script.
		MonoBehaviour target = (MonoBehaviour)Find(window).GetComponent(typeof(MonoBehaviour));
		EventDelegate del = new EventDelegate(target, method);
		// Sliders are recognised by their UIProgressBar. Any widget without one is taken to be a
		// popup, and a widget with neither would fail on the null component.
		if (w.GetComponent<UIProgressBar>() != null)
		{
			w.GetComponent<UIProgressBar>().onChange.Add(del);
		}
		else
		{
			w.GetComponent<UIPopupList>().onChange.Add(del);
		}
	}
}
