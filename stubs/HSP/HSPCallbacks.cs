// Part of the social-platform SDK stand-in, with no counterpart in the SDK's API: answers the
// project's callbacks on a later frame, as the SDK answers a call after it returns. An object
// named HSPCallbacks runs the answers; it is made again when the scene has lost it.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class HSPCallbacks : MonoBehaviour
{
	private static HSPCallbacks s_runner;
	private readonly List<Action> m_pending = new List<Action>();

	public static void Post( Action answer )
	{
		if ( s_runner == null )
		{
			s_runner = new GameObject( "HSPCallbacks" ).AddComponent<HSPCallbacks>();
		}
		s_runner.m_pending.Add( answer );
	}

	private void Update()
	{
		Action[] due = m_pending.ToArray();
		m_pending.Clear();
		foreach ( Action answer in due )
		{
			answer();
		}
	}
}
