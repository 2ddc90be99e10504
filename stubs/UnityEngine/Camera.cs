// Stand-in for the engine's Camera: holds its viewport rect, field of view and clear flags, and
// converts points between the screen, the viewport and the world with a plain projection
// (perspective, or orthographic when set so); nothing is drawn.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Rect rect = new Rect( 0f, 0f, 1f, 1f );
		public float fieldOfView = 60f;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public bool orthographic;
		public float orthographicSize = 5f;

		/// <summary>A point in pixels, at z units in front of the camera, in the world.</summary>
		public Vector3 ScreenToWorldPoint( Vector3 position )
		{
			float viewportX = ( position.x / Screen.width - rect.x ) / rect.width;
			float viewportY = ( position.y / Screen.height - rect.y ) / rect.height;
			float halfHeight = HalfHeightAt( position.z );
			Vector3 local = new Vector3( ( viewportX * 2f - 1f ) * halfHeight * Aspect, ( viewportY * 2f - 1f ) * halfHeight, position.z );
			return transform.position + transform.rotation * local;
		}

		/// <summary>A point in the world in the viewport: 0 to 1 across and up, z its distance in front.</summary>
		public Vector3 WorldToViewportPoint( Vector3 position )
		{
			Vector3 local = Quaternion.Inverse( transform.rotation ) * ( position - transform.position );
			float halfHeight = HalfHeightAt( local.z );
			if ( halfHeight == 0f )
			{
				return new Vector3( 0.5f, 0.5f, local.z );
			}
			return new Vector3( local.x / ( halfHeight * Aspect ) * 0.5f + 0.5f, local.y / halfHeight * 0.5f + 0.5f, local.z );
		}

		/// <summary>Half the height of the view at that distance in front.</summary>
		private float HalfHeightAt( float distance )
		{
			return orthographic ? orthographicSize : distance * (float)Math.Tan( fieldOfView * Mathf.Deg2Rad * 0.5f );
		}

		private float Aspect
		{
			get { return rect.width * Screen.width / ( rect.height * Screen.height ); }
		}
	}
}
