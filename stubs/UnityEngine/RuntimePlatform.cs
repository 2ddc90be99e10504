// Stand-in for the engine's RuntimePlatform: the platforms the project tells apart, with the engine's
// numbers, and the Linux player this stand-in runs as.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsPlayer = 2,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
	}
}
