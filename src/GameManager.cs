using System;
using UnityEngine;

/// <summary>
/// The game's root object: it holds the window manager and the loaded world. At start it makes a
/// window for each NGUI window of the scene, and the message box, and opens the title menu.
/// </summary>
public class GameManager : SingletonMonoBehaviour<GameManager>
{
	public static bool IsDedicatedServer;

	public World World;

	public GUIWindowManager windowManager;

	private bool bPauseWindowEffects;

	/// <summary>Debug: the profiler's table is drawn over the screen while set.</summary>
	public bool bShowProfiler;

	protected override void Awake()
	{
		base.Awake();
		windowManager = GetComponent<GUIWindowManager>();
	}

	protected void Start()
	{
		foreach (Transform t in NGUIWindowManager.Instance.transform)
		{
			if (Enum.TryParse(t.name, out EnumNGUIWindow window))
			{
				windowManager.Add(new GUIWindowNGUI(window));
			}
		}
		windowManager.Add(new GUIWindowMessageBox());
		windowManager.Add(new GUIWindowEditEntity());
		windowManager.Add(new GUIWindowEditPlayer());
		windowManager.Add(new GUIWindowEditTileEntity(this));
		windowManager.Open(EnumNGUIWindow.TitleMenu.ToString(), false, true);
	}

	/// <summary>Turns the effects behind a pause window (blur) on or off.</summary>
	public void SetPauseWindowEffects(bool _bOn)
	{
		bPauseWindowEffects = _bOn;
	}

	protected void OnGUI()
	{
		if (bShowProfiler)
		{
			ProfilerDisplay.DebugOnGUI();
		}
	}

	/// <summary>Debug: writes the profiler's results (overall and the current slice) and the object counts to the temp folder.</summary>
	public void SaveProfilerResults()
	{
		ProfilerResultsWriter.SaveProfilerOverallResults();
		ProfilerResultsWriter.SaveProfilerCurrentResults();
		ProfilerResultsWriter.SaveObjectCounts();
	}
}
