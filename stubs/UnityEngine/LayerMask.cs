// Stand-in for the engine's LayerMask: layer numbers by name. The engine's own layers keep their
// numbers; a name the project gives a layer takes the next free user layer (from 8) when first asked.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly List<string> s_layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

		public static int NameToLayer( string layerName )
		{
			int layer = s_layers.IndexOf( layerName );
			if ( layer < 0 && s_layers.Count < 32 )
			{
				layer = s_layers.Count;
				s_layers.Add( layerName );
			}
			return layer;
		}
	}
}
