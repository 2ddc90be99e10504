// Stand-in for the engine's RequireComponent: adding the script adds the components it needs first.
using System;

namespace UnityEngine
{
	[AttributeUsage( AttributeTargets.Class, AllowMultiple = true )]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type m_Type0;

		public RequireComponent( Type requiredComponent )
		{
			m_Type0 = requiredComponent;
		}
	}
}
