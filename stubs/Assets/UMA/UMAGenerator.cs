// UMA stand-in: the generators that build avatars (the rebuild itself is UMAData's next frame); the built-in one holds the preview's animator controller.
using UnityEngine;

namespace UMA
{
	public class UMAGeneratorBase : MonoBehaviour
	{
	}

	public class UMAGeneratorBuiltin : UMAGeneratorBase
	{
		public RuntimeAnimatorController characterPreviewController;
	}

	public class UMAGenerator : UMAGeneratorBuiltin
	{
	}
}
