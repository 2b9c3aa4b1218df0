// UMA stand-in: the slot, overlay and race libraries of the scene (looked up only).
using UnityEngine;

namespace UMA
{
	public class SlotLibrary : MonoBehaviour
	{
	}

	public class OverlayLibrary : MonoBehaviour
	{
	}

	public class RaceLibrary : MonoBehaviour
	{
	}
}
