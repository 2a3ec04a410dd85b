// Stand-in for the Unity engine: editor attributes (no effect here) and small engine enums.
using System;

namespace UnityEngine
{
	/// <summary>
	/// The text is dropped, unlike Unity, whose HeaderAttribute keeps it in a header field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class SpaceAttribute : Attribute
	{
		public SpaceAttribute() { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class MultilineAttribute : Attribute
	{
		public MultilineAttribute() { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

	public enum ConfigurableJointMotion { Locked = 0 }
}
