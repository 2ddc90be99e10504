// Stand-in for the engine's Material: the textures and colours it draws with, by property name;
// nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private const string MainTextureName = "_MainTex";

		private readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		private readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();

		/// <summary>The texture of the shader's main texture property.</summary>
		public Texture mainTexture
		{
			get { return GetTexture( MainTextureName ); }
			set { SetTexture( MainTextureName, value ); }
		}

		public Texture GetTexture( string propertyName )
		{
			Texture texture;
			return m_textures.TryGetValue( propertyName, out texture ) ? texture : null;
		}

		public void SetTexture( string propertyName, Texture texture )
		{
			m_textures[propertyName] = texture;
		}

		public void SetColor( string propertyName, Color color )
		{
			m_colors[propertyName] = color;
		}
	}
}
