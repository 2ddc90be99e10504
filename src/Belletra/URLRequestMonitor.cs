using UnityEngine;

namespace Belletra
{
	/// <summary>
	/// Both Unity callbacks are empty, so this component does nothing per frame.
	/// </summary>
	public class URLRequestMonitor : MonoBehaviour
	{
		// Use this for initialization
		void Start ()
		{
		
		}
	
		// Update is called once per frame
		void Update ()
		{
		}
	}
}
