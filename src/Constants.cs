using System;
using UnityEngine;

public static class Constants
{
	public const int cMinCameraFieldOfView = 50;

	public const int cMaxCameraFieldOfView = 85;

	/// <summary>The smallest screen mode the options offer.</summary>
	public static readonly Vector2 cMinResolution = new Vector2(1024f, 600f);

	public static readonly bool Is32BitOs = IntPtr.Size == 4;
}
