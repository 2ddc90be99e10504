// Stand-in for the engine's Physics: line casts against the boxes that hold the scene's active,
// enabled colliders on the layers of the mask; nothing is simulated.
namespace UnityEngine
{
	public static class Physics
	{
		public static bool Linecast( Vector3 start, Vector3 end, int layerMask )
		{
			RaycastHit hitInfo;
			return Linecast( start, end, out hitInfo, layerMask );
		}

		/// <summary>True when the line from start to end meets a collider; hitInfo holds the nearest point met.</summary>
		public static bool Linecast( Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask )
		{
			hitInfo = new RaycastHit();
			float nearest = float.MaxValue;
			foreach ( GameObject obj in EngineLoop.ActiveObjects() )
			{
				if ( ( layerMask & ( 1 << obj.layer ) ) == 0 )
				{
					continue;
				}
				foreach ( Collider collider in obj.GetComponents<Collider>() )
				{
					float along;
					if ( collider.enabled && Enters( collider.bounds, start, end, out along ) && along < nearest )
					{
						nearest = along;
						hitInfo.point = start + ( end - start ) * along;
					}
				}
			}
			return nearest != float.MaxValue;
		}

		/// <summary>
		/// Whether the line from start to end meets the box, and how far along it (0 to 1) it first does.
		/// </summary>
		private static bool Enters( Bounds box, Vector3 start, Vector3 end, out float along )
		{
			float enter = 0f;
			float exit = 1f;
			Vector3 min = box.min;
			Vector3 max = box.max;
			for ( int axis = 0; axis < 3; ++axis )
			{
				float from = axis == 0 ? start.x : ( axis == 1 ? start.y : start.z );
				float step = ( axis == 0 ? end.x : ( axis == 1 ? end.y : end.z ) ) - from;
				float low = axis == 0 ? min.x : ( axis == 1 ? min.y : min.z );
				float high = axis == 0 ? max.x : ( axis == 1 ? max.y : max.z );
				if ( step == 0f )
				{
					if ( from < low || from > high )
					{
						along = 0f;
						return false;
					}
					continue;
				}
				float t1 = ( low - from ) / step;
				float t2 = ( high - from ) / step;
				enter = Mathf.Max( enter, Mathf.Min( t1, t2 ) );
				exit = Mathf.Min( exit, Mathf.Max( t1, t2 ) );
			}
			along = enter;
			return enter <= exit;
		}
	}
}
