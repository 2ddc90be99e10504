// Stand-in for the engine's Color: red, green, blue and alpha from 0 to 1.
namespace UnityEngine
{
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color( float r, float g, float b, float a = 1f )
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white
		{
			get { return new Color( 1f, 1f, 1f ); }
		}

		public static Color black
		{
			get { return new Color( 0f, 0f, 0f ); }
		}

		public static Color red
		{
			get { return new Color( 1f, 0f, 0f ); }
		}

		public static Color blue
		{
			get { return new Color( 0f, 0f, 1f ); }
		}

		public static Color grey
		{
			get { return new Color( 0.5f, 0.5f, 0.5f ); }
		}

		public static Color magenta
		{
			get { return new Color( 1f, 0f, 1f ); }
		}

		public override string ToString()
		{
			return "RGBA(" + r.ToString( "F3" ) + ", " + g.ToString( "F3" ) + ", " + b.ToString( "F3" ) + ", " + a.ToString( "F3" ) + ")";
		}
	}
}
