using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The player's key bindings, a primary and a secondary key a control. They are read from
/// Controls.txt in the player's folder at start and written there by SaveKeyConfig. After
/// startKeyConfig, the next real key given to SetControlPrimary/Secondary is bound, and the
/// controls window is told through ControlOnSet.
/// </summary>
public class CustomInputs : SingletonMonoBehaviour<CustomInputs>
{
	public class KeyBinding
	{
		public string name;
		public KeyCode primary;
		public KeyCode secondary;

		public KeyBinding(string _name, KeyCode _primary, KeyCode _secondary)
		{
			name = _name;
			primary = _primary;
			secondary = _secondary;
		}
	}

	public NGuiWdwOptionsControls ControlWindow;

	public readonly List<KeyBinding> Bindings = new List<KeyBinding>();

	/// <summary>By control index: held this frame, and let go this frame.</summary>
	public bool[] isInput = new bool[16];

	public bool[] isInputUp = new bool[16];

	private bool bKeyConfig;

	private static string FilePath => Path.Combine(Application.persistentDataPath, "Controls.txt");

	protected override void Awake()
	{
		base.Awake();
		Bindings.Add(new KeyBinding("inpForward", KeyCode.W, KeyCode.UpArrow));
		Bindings.Add(new KeyBinding("inpBackward", KeyCode.S, KeyCode.DownArrow));
		Bindings.Add(new KeyBinding("inpLeft", KeyCode.A, KeyCode.LeftArrow));
		Bindings.Add(new KeyBinding("inpRight", KeyCode.D, KeyCode.RightArrow));
		Bindings.Add(new KeyBinding("inpJump", KeyCode.Space, KeyCode.None));
		Bindings.Add(new KeyBinding("inpCrouch", KeyCode.C, KeyCode.LeftControl));
		Bindings.Add(new KeyBinding("inpRun", KeyCode.LeftShift, KeyCode.None));
		Bindings.Add(new KeyBinding("inpActivate", KeyCode.E, KeyCode.None));
		Bindings.Add(new KeyBinding("inpInventory", KeyCode.Tab, KeyCode.I));
		Bindings.Add(new KeyBinding("inpToggle", KeyCode.F, KeyCode.None));
		if (File.Exists(FilePath))
		{
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] parts = line.Split('=', ',');
				KeyBinding binding = Bindings.Find(b => b.name == parts[0]);
				if (binding != null && parts.Length == 3)
				{
					System.Enum.TryParse(parts[1], out binding.primary);
					System.Enum.TryParse(parts[2], out binding.secondary);
				}
			}
		}
	}

	/// <summary>Waits for the key to bind: the next one given to SetControlPrimary/Secondary.</summary>
	public void startKeyConfig()
	{
		bKeyConfig = true;
	}

	public void SetControlPrimary(KeyCode _key, int _idx)
	{
		SetControl(_key, _idx, true);
	}

	public void SetControlSecondary(KeyCode _key, int _idx)
	{
		SetControl(_key, _idx, false);
	}

	private void SetControl(KeyCode _key, int _idx, bool _bPrimary)
	{
		if (!bKeyConfig || _key == KeyCode.None)
		{
			return;
		}
		bKeyConfig = false;
		if (_bPrimary)
		{
			Bindings[_idx].primary = _key;
		}
		else
		{
			Bindings[_idx].secondary = _key;
		}
		if (ControlWindow != null)
		{
			ControlWindow.ControlOnSet(_idx, _key.ToString());
		}
	}

	public void SaveKeyConfig()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllLines(FilePath, Bindings.ConvertAll(b => b.name + "=" + b.primary + "," + b.secondary));
	}
}
