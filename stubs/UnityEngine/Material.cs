// Stand-in for the engine's Material: the textures and colours it draws with, by property name;
// nothing is drawn.
using System.Collections.Generic;
using System.Text;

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

		/// <summary>The name and type, then each texture and colour by property name, for the host's screen.</summary>
		public override string ToString()
		{
			StringBuilder text = new StringBuilder( base.ToString() );
			foreach ( KeyValuePair<string, Texture> texture in m_textures )
			{
				text.Append( ' ' ).Append( texture.Key ).Append( '=' ).Append( texture.Value != null ? texture.Value.name : "none" );
			}
			foreach ( KeyValuePair<string, Color> color in m_colors )
			{
				text.Append( ' ' ).Append( color.Key ).Append( '=' ).Append( color.Value );
			}
			return text.ToString();
		}
	}
}
