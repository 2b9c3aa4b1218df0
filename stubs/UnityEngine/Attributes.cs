// Engine stand-in: the attributes scripts put on their classes and fields (editor hints; the stand-in reads none), and the rendering namespace.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}

namespace UnityEngine.Rendering
{
	public enum CameraEvent
	{
		BeforeImageEffects = 18,
		AfterImageEffects = 19
	}
}
