// Engine stand-in: the frame loop that the engine runs; the host steps it a frame at a time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineLoop
	{
		private static readonly List<(Object obj, float at)> pendingDestroys = new List<(Object, float)>();

		/// <summary>Seconds of game time that one frame lasts.</summary>
		public static float FrameSeconds = 1f / 60f;

		private static float fixedTimeLeft;

		internal static void ScheduleDestroy(Object obj, float at)
		{
			pendingDestroys.Add((obj, at));
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				Frame();
			}
		}

		public static void Frame()
		{
			Time.unscaledDeltaTime = FrameSeconds;
			Time.deltaTime = FrameSeconds * Time.timeScale;
			Time.unscaledTime += Time.unscaledDeltaTime;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			foreach (Behaviour b in Running())
			{
				if (!b.started && b.isActiveAndEnabled)
				{
					b.started = true;
					b.Call("Start");
				}
			}
			for (fixedTimeLeft += Time.deltaTime; fixedTimeLeft >= Time.fixedDeltaTime; fixedTimeLeft -= Time.fixedDeltaTime)
			{
				Each("FixedUpdate");
			}
			Each("Update");
			Animator.UpdateAll();
			Each("LateUpdate");
			foreach (Behaviour b in Running())
			{
				if (b is MonoBehaviour mb && b.isActiveAndEnabled)
				{
					foreach (Coroutine c in mb.routines.ToArray())
					{
						c.Step();
					}
				}
			}
			Camera.RenderFrame();
			GUI.BeginFrame();
			Each("OnGUI");
			EndOfFrame();
		}

		/// <summary>Destroys what is due: the engine destroys at the end of the frame.</summary>
		public static void EndOfFrame()
		{
			foreach ((Object obj, float at) in pendingDestroys.ToArray())
			{
				if (at <= Time.time)
				{
					pendingDestroys.Remove((obj, at));
					obj.DestroyNow();
				}
			}
		}

		/// <summary>Sends a lifecycle message to every running behaviour, as the engine does each frame.</summary>
		public static void Each(string methodName)
		{
			foreach (Behaviour b in Running())
			{
				if (b.started && b.isActiveAndEnabled && !b.destroyed)
				{
					b.Call(methodName);
				}
			}
		}

		private static List<Behaviour> Running()
		{
			List<Behaviour> list = new List<Behaviour>();
			foreach (GameObject go in GameObject.All.ToArray())
			{
				if (go.activeInHierarchy)
				{
					foreach (Component c in go.components)
					{
						if (c is Behaviour b && b.awoken)
						{
							list.Add(b);
						}
					}
				}
			}
			return list;
		}

		/// <summary>Clears the scene and the clock, for a fresh start in the same process.</summary>
		public static void Reset()
		{
			foreach (GameObject go in GameObject.All.ToArray())
			{
				go.DestroyNow();
			}
			GameObject.All.Clear();
			pendingDestroys.Clear();
			Time.time = 0;
			Time.unscaledTime = 0;
			Time.frameCount = 0;
			fixedTimeLeft = 0;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			PlayerPrefs.Reload();
			Networking.NetworkTransport.Reset();
			Resources.Unload();
			GUI.Pressed = null;
		}

		/// <summary>Points the player's files at another folder (a test's own).</summary>
		public static void SetUserDataPath(string path)
		{
			Application.persistentDataPath = path;
			PlayerPrefs.Reload();
		}
	}
}
