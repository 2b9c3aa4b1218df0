/*
 * Drives the game from a text script. Main builds the scene and runs two frames. It then passes
 * each trimmed line from standard input to Run until the input ends, and saves the player prefs.
 * Run splits a line into verb, object path and rest. Verbs that need no object are handled first;
 * the others need an object a player could reach and end with one frame. Show prints the object
 * tree, one line per object from Describe, then the loaded textures and the immediate-mode GUI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It builds the scene, then reads one command a line from
/// standard input, each what the engine would deliver or show, until the input ends.
/// </summary>
public static class Program
{
	public static void Main()
	{
		// UTF-8 output keeps characters such as the degree sign in the printout intact.
		Console.OutputEncoding = Encoding.UTF8;
		Scene.Build();
		// The first frame starts the game manager, which opens the title menu; the second starts the menu's scripts.
		EngineLoop.Frames(2);
		string line;
		// ReadLine returns null when the input ends, which ends the loop.
		while ((line = Console.ReadLine()) != null)
		{
			Run(line.Trim());
		}
		// Player prefs are saved once, after the whole script has run.
		PlayerPrefs.Save();
	}

	public static void Run(string line)
	{
		// The limit of three keeps the rest of the line together as one word: "put Grid 3 wood 5"
		// gives "put", "Grid" and "3 wood 5".
		string[] w = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with # are skipped as comments.
		if (w.Length == 0 || w[0].StartsWith("#"))
		{
			return;
		}
		// The second word is looked up for every verb. A path containing spaces cannot be found
		// this way, so show reads the whole rest of the line instead.
		GameObject target = w.Length > 1 ? Scene.Find(w[1]) : null;
		switch (w[0])
		{
			case "frames":
				// "frames" without a count runs one frame.
				EngineLoop.Frames(w.Length > 1 ? int.Parse(w[1], CultureInfo.InvariantCulture) : 1);
				return;
			case "show":
				string path = w.Length > 1 ? line.Substring(w[0].Length).Trim() : null;
				Show(path == null ? null : Scene.Find(path), path);
				return;
			case "open":
				GameManager.Instance.windowManager.Open(w[1], true, false);
				EngineLoop.Frame();
				return;
			case "close":
				GameManager.Instance.windowManager.Close(w[1]);
				EngineLoop.Frame();
				return;
			case "server":
				// These verbs split the line again without a limit, so every word reaches the
				// handler; [1..] drops the verb.
				Scene.RegisterServer(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1..]);
				return;
			case "loot":
			case "input":
			case "mount":
				XUiCommands.Run(w[0], line.Split(' ', StringSplitOptions.RemoveEmptyEntries)[1..]);
				return;
			case "press":
				// The label stays set for one frame so that the GUI code can take it. If it is
				// still set afterwards, no button drew with that label, so it is reported and
				// cleared. The second frame shows what the press did.
				GUI.Pressed = line.Substring(w[0].Length).Trim();
				EngineLoop.Frame();
				if (GUI.Pressed != null)
				{
					Console.WriteLine("no GUI button " + GUI.Pressed);
					GUI.Pressed = null;
				}
				EngineLoop.Frame();
				return;
			case "profiler":
				if (w.Length > 1 && w[1] == "save")
				{
					GameManager.Instance.SaveProfilerResults();
				}
				else
				{
					// No word, or "on", turns the profiler display on; any other word turns it
					// off.
					GameManager.Instance.bShowProfiler = w.Length < 2 || w[1] == "on";
				}
				EngineLoop.Frame();
				return;
			case "noise":
			case "cave":
				WorldGenCommands.Run(w[0], line.Split(' ', StringSplitOptions.RemoveEmptyEntries)[1..]);
				return;
			case "cell":
			case "chunk":
			case "sockethub":
			case "pick":
				WorldCommands.Run(w[0], line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1..]);
				return;
			case "stat":
			case "buff":
				HudCommands.Run(w);
				return;
			case "key":
				// The key-down event is current for exactly one frame. It is then replaced by an
				// empty event so that later frames do not see the key again.
				Event.current = new Event { type = EventType.KeyDown, keyCode = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true) };
				EngineLoop.Frame();
				Event.current = new Event();
				return;
		}
		if (target == null)
		{
			// This tells a path that found no object apart from a line that had only an unknown
			// verb.
			Console.WriteLine(w.Length > 1 ? "no object " + w[1] : "unknown command " + w[0]);
			return;
		}
		// An inactive object, or one whose collider is off, could not be clicked by a player, so
		// it is refused.
		if (!target.activeInHierarchy || (target.GetComponent<Collider>() != null && !target.GetComponent<Collider>().enabled))
		{
			Console.WriteLine("cannot reach " + w[1]);
			return;
		}
		switch (w[0])
		{
			case "click":
				// DontRequireReceiver lets the message reach objects with no handler without an
				// error. A third word then picks that item in a popup list.
				target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				if (w.Length > 2)
				{
					target.GetComponent<UIPopupList>()?.OnItemClick(w[2]);
				}
				break;
			case "doubleclick":
				target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				target.SendMessage("OnDoubleClick", SendMessageOptions.DontRequireReceiver);
				break;
			case "hover":
				// The word "on" starts the hover and tooltip; any other word, or none, ends them.
				target.SendMessage("OnHover", w.Length > 2 && w[2] == "on", SendMessageOptions.DontRequireReceiver);
				target.SendMessage("OnTooltip", w.Length > 2 && w[2] == "on", SendMessageOptions.DontRequireReceiver);
				break;
			case "type":
				// The order matches typing: the text is set, OnInput is sent with it, then the
				// field is submitted.
				target.GetComponent<UIInput>().value = w.Length > 2 ? w[2] : "";
				target.SendMessage("OnInput", target.GetComponent<UIInput>().value, SendMessageOptions.DontRequireReceiver);
				target.GetComponent<UIInput>().Submit();
				break;
			case "slide":
				target.GetComponent<UIProgressBar>().value = float.Parse(w[2], CultureInfo.InvariantCulture);
				break;
			case "scroll":
				target.SendMessage("OnScroll", float.Parse(w[2], CultureInfo.InvariantCulture), SendMessageOptions.DontRequireReceiver);
				break;
			case "edit":
				if (target.GetComponent<Entity>() == null)
				{
					Console.WriteLine("no entity at " + w[1]);
					return;
				}
				((GUIWindowEditEntity)GameManager.Instance.windowManager.GetWindow(EnumNGUIWindow.EditEntity.ToString())).SetEntity(target.GetComponent<Entity>());
				GameManager.Instance.windowManager.Open(EnumNGUIWindow.EditEntity.ToString(), true, false);
				break;
			case "put":
			case "take":
				// For put and take, the rest is split into the slot and further words: "take Grid
				// 3" passes just "3".
				CraftingCommands.Run(w[0], target, w[2].Split(' ', StringSplitOptions.RemoveEmptyEntries));
				break;
			case "menu":
				NGUIWindowManager.Instance.GetWindow(EnumNGUIWindow.ContextMenu).GetComponent<NGUIItemContextMenuManager>().Open(target.GetComponent<NGuiInvGrid>(), int.Parse(w[2], CultureInfo.InvariantCulture));
				break;
			case "move":
				// The rest holds three space-separated offsets, which are added to the position.
				string[] v = w[2].Split(' ');
				target.transform.position += new Vector3(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture), float.Parse(v[2], CultureInfo.InvariantCulture));
				break;
			default:
				// Anything else is an actor verb; a target with no words gets an empty array.
				if (!ActorCommands.Run(w[0], target, w.Length > 2 ? w[2].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0]))
				{
					Console.WriteLine("unknown command " + w[0]);
					return;
				}
				break;
		}
		// Every object verb that gets this far ends with one frame so that its effects show; the
		// early returns skip it.
		EngineLoop.Frame();
	}

	/// <summary>Prints the screen under PATH (the whole scene without one): each object, its state and what it shows.</summary>
	private static void Show(GameObject target, string path)
	{
		// "GUI" and "Resources" are not object paths; each prints its own listing.
		if (path == "GUI" || path == "Resources")
		{
			(path == "GUI" ? (Action)ShowGui : ShowResources)();
			return;
		}
		if (path != null && target == null)
		{
			Console.WriteLine("no object " + path);
			return;
		}
		// With no path, every root is printed; with one, only that object's subtree.
		foreach (Transform root in target == null ? UnityEngine.Object.FindRoots() : new[] { target.transform })
		{
			Show(root, 0);
		}
		// A bare show ends with the textures and the GUI.
		if (path == null)
		{
			ShowResources();
			ShowGui();
		}
	}

	/// <summary>Prints the assets loaded from each Resources folder the host lists, and textures' filtering where it is not the default.</summary>
	private static void ShowResources()
	{
		foreach (string folder in Resources.Folders.Keys)
		{
			// Only textures are listed. The filter mode is noted, in lower case, when it is not
			// bilinear, as in "icon (point filtering)".
			Console.WriteLine("Resources/" + folder + ": " + string.Join(", ", Array.ConvertAll(Resources.LoadAll(folder, typeof(Texture2D)),
				a => a.name + (((Texture)a).filterMode == FilterMode.Bilinear ? "" : " (" + ((Texture)a).filterMode.ToString().ToLowerInvariant() + " filtering)"))));
		}
	}

	/// <summary>
	/// Prints the last frame's immediate-mode GUI: each open GUI window that drew controls, then the
	/// controls outside windows; laid-out controls in order, placed ones a line a row (top to bottom,
	/// left to right), in their colour where it is not white.
	/// </summary>
	private static void ShowGui()
	{
		// Ordering by Key == null puts false before true, so named windows print first and the
		// controls outside any window last.
		foreach (IGrouping<string, GUI.Control> window in GUI.Controls.GroupBy(c => c.Window).OrderBy(g => g.Key == null))
		{
			Console.WriteLine(window.Key == null ? "GUI" : "GUI window " + window.Key);
			// Controls sort by y, then x, and are grouped by y. Laid-out controls have no position
			// and fall into one group with a null key.
			foreach (IGrouping<float?, GUI.Control> row in window.OrderBy(c => c.Position?.y).ThenBy(c => c.Position?.x).GroupBy(c => c.Position?.y))
			{
				// In the null group each control gets its own line, in draw order; a positioned
				// row prints on one line.
				foreach (IEnumerable<GUI.Control> line in row.Key == null ? row.Select(c => new[] { c }).ToArray() : new[] { row.ToArray() })
				{
					Console.WriteLine(string.Concat(line.Select(c => "  " + (c.Kind == "button" ? "[" + c.Text + "]" : c.Kind == "toggle" ? (c.On ? "[x]" : "[ ]") + " \"" + c.Text + "\"" : "\"" + c.Text + "\"")
						+ (c.Color == Color.black ? " black" : Tint(c.Color)))));
				}
			}
		}
	}

	private static void Show(Transform t, int depth)
	{
		// Two spaces of indent per level of depth.
		StringBuilder sb = new StringBuilder(new string(' ', depth * 2)).Append(t.name);
		if (!t.gameObject.activeSelf)
		{
			sb.Append(" (inactive)");
		}
		foreach (Component c in t.gameObject.GetComponents<Component>())
		{
			// Components whose description is null add nothing to the object's line.
			string s = Describe(c);
			if (s != null)
			{
				sb.Append("  ").Append(s);
			}
		}
		Console.WriteLine(sb);
		foreach (Transform child in t)
		{
			// Children print below their parent, one level deeper.
			Show(child, depth + 1);
		}
	}

	private static string Describe(Component c)
	{
		// Cases are tried in order. Enabled buttons and colliders return null before the later
		// cases; a disabled one falls through, and a disabled collider prints "(no hits)". A named
		// UISprite is caught before the general sprite case.
		switch (c)
		{
			case NGuiFuelGauge g:
				// The needle's angle is its local z rotation, with one decimal.
				return "needle " + g.transform.localEulerAngles.z.ToString("0.#", CultureInfo.InvariantCulture) + "°";
			case AmplifyMotionEffect e:
				return "[motion effect, quality " + e.QualityLevel + "]";
			case AmplifyMotionCamera mc:
				return "[motion camera: " + string.Join(", ", mc.m_motionObjectsSet) + "]";
			case AmplifyMotionObject o:
				// "moved" when any recorded draw call used this object's mesh.
				return Graphics.DrawCalls.Exists(d => d.mesh == o.GetComponent<MeshFilter>().mesh) ? "moved (vectors drawn)" : "still";
			case UMA.UMADynamicAvatar a:
				return "[UMADynamicAvatar] turned " + a.transform.localEulerAngles.y.ToString("0.#", CultureInfo.InvariantCulture) + "°";
			case XUiViewEvents e:
				// A view still at its default size adds nothing.
				return e.View.Size == default ? null : "size " + e.View.Size.x + "x" + e.View.Size.y;
			case NGuiButtonOnClickHandler _:
			case NGuiEventListener _:
			case UILocalize _:
			case UIButton b when b.enabled:
			case Collider col when col.enabled:
				return null;
			case Collider _:
				return "(no hits)";
			case UILabel l:
				return "\"" + l.text + "\"" + Alpha(l.alpha) + Tint(l.color);
			case UISprite sp when sp.spriteName != "":
				return CraftingCommands.Describe(sp) + Tint(sp.color);
			case EntityPlayer p:
				return CraftingCommands.Describe(p);
			case NGuiInvGrid g:
				return "[" + g.GetType().Name + ", page " + (g.GetPage() + 1) + "]";
			case UISprite sp:
				return "sprite" + (sp.enabled ? "" : " (off)") + (sp.fillAmount > 0f ? " filled " + sp.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : "") + (sp.height > 0 ? " height " + sp.height : "") + Alpha(sp.alpha) + Tint(sp.color);
			case NguiBuffIcon bi:
				return "[buff " + bi.buff?.Name + "]";
			case TweenColor tc:
				return tc.enabled && tc.style == UITweener.Style.PingPong ? "pulsing" : null;
			case UITexture tx:
				return "texture" + Tint(tx.color);
			case ConnectionManager cm:
				// Each received payload prints as UTF-8 text after its channel.
				return "connection " + cm.State + ", " + (cm.ConnectionsToServer?.Length ?? 0) + " connections, received " + string.Join(" ", cm.Received.ConvertAll(r => r.channel + ":\"" + Encoding.UTF8.GetString(r.data) + "\""));
			case UICheckbox cb:
				return (cb.isChecked ? "[x]" : "[ ]") + (cb.enabled ? "" : " (off)");
			case UIToggle tg:
				return (tg.value ? "[x]" : "[ ]") + (tg.enabled ? "" : " (off)");
			case UIProgressBar bar:
				return "slider " + bar.value.ToString("0.00", CultureInfo.InvariantCulture) + Alpha(bar.alpha);
			case UIPopupList pop:
				return "popup \"" + pop.value + "\" of [" + string.Join("|", pop.items) + "]";
			case UIInput inp:
				return "input \"" + inp.value + "\"";
			case UIPanel pnl:
				// A panel shows only when faded; Trim drops the leading space that Alpha adds.
				return pnl.alpha < 1f ? Alpha(pnl.alpha).Trim() : null;
			case AudioListener _:
				return "listener volume " + AudioListener.volume.ToString("0.00", CultureInfo.InvariantCulture);
			case AudioSource src:
				return "audio " + src.clip + (src.isPlaying ? " playing" : " paused") + (src.loop ? " looping" : "") + " volume " + src.volume.ToString("0.000", CultureInfo.InvariantCulture);
			case GUIWindowManager wm:
				GUIWindowMessageBox box = wm.GetWindow(GUIWindowMessageBox.ID) as GUIWindowMessageBox;
				// The message box is shown only while it is open.
				return box != null && wm.IsWindowOpen(GUIWindowMessageBox.ID) ? "message box: " + box.header + box.message : null;
			// Any other switched-off Behaviour not caught above prints as off.
			case Behaviour bh when !bh.enabled:
				return "[" + c.GetType().Name + "] (off)";
			case Transform _:
			case Animator _:
			case AvatarBipedController _:
			case Light _:
			case EntityVehicle _:
				// ActorCommands.Describe returns null for a transform that is not scaled to zero.
				return ActorCommands.Describe(c);
			default:
				return "[" + c.GetType().Name + "]";
		}
	}

	private static string Tint(Color c)
	{
		// Alpha is forced to 1 so that only the RGB value is compared. Color is a struct, so the
		// caller's colour is not changed.
		c.a = 1f;
		return c == Color.white ? "" : c == Color.gray ? " gray" : c == Color.yellow ? " yellow" : c == Color.green ? " green" : " " + c;
	}

	private static string Alpha(float a)
	{
		// Only values below 1 print, with at most two decimals: 0.456 shows as " alpha 0.46".
		return a < 1f ? " alpha " + a.ToString("0.##", CultureInfo.InvariantCulture) : "";
	}
}
