// Stand-in for the engine's Renderer: whether it draws and with which materials; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		private Material[] m_sharedMaterials = new Material[0];

		/// <summary>The materials, shared with every renderer that draws with them; a new array each time.</summary>
		public Material[] sharedMaterials
		{
			get { return (Material[])m_sharedMaterials.Clone(); }
			set { m_sharedMaterials = (Material[])value.Clone(); }
		}
	}
}
