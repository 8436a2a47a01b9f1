// Stand-in of the engine's script attributes.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// Ignores type; Unity adds the required component.
		/// </summary>
		public RequireComponent(Type type)
		{
		}
	}
}
