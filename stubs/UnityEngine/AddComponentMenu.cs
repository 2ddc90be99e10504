// Stand-in for the engine's AddComponentMenu: the menu path of a script in the editor; nothing reads it.
using System;

namespace UnityEngine
{
	[AttributeUsage( AttributeTargets.Class )]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu( string menuName )
		{
		}
	}
}
