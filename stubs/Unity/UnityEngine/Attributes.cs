// Stand-in for the Unity engine's script attributes that src/ uses: SerializeField (which also decides the fields
// that Instantiate copies and that the stand-in fills) and Space (an inspector hint, ignored). Plain stand-in.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
}
