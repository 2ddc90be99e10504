using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs a loading screen: the screens (the active LoadingScreenProperties objects below this one,
/// by ScreenOrder) come in turn through the LoadingScreenTypeFade below this object. The intro
/// brings the first screen in; each screen then shows for its DisplayTime and gives way to the next,
/// round to the first again, until AssetsLoaded is set; then the outro takes the screen showing out.
/// The Transition events tell of the intro's and the outro's start and end, with the index of the
/// screen showing and the number of screens.
/// </summary>
public class LoadingScreenFlow : MonoBehaviour
{
	public delegate void TransitionEvent(int identIndex, int indexCount);

	public TransitionEvent TransitionInStart { get; set; }
	public TransitionEvent TransitionInEnd { get; set; }
	public TransitionEvent TransitionOutStart { get; set; }
	public TransitionEvent TransitionOutEnd { get; set; }

	/// <summary>
	/// Set when what the screen waits for is in; the outro follows once the screen showing has had
	/// its DisplayTime.
	/// </summary>
	public bool AssetsLoaded { get; set; }

	/// <summary>
	/// Starts the flow; with isDelay the intro waits the first screen's TransitionTime before it
	/// begins.
	/// </summary>
	public void StartFlow(bool isDelay)
	{
		StartCoroutine(Flow(isDelay));
	}

	private IEnumerator Flow(bool isDelay)
	{
		LoadingScreenTypeFade fade = Utils.GetComponentInChildren<LoadingScreenTypeFade>(gameObject);
		List<LoadingScreenProperties> screens = new List<LoadingScreenProperties>(GetComponentsInChildren<LoadingScreenProperties>());
		screens.Sort((a, b) => a.ScreenOrder.CompareTo(b.ScreenOrder));
		int count = screens.Count;
		foreach (LoadingScreenProperties screen in screens)
		{
			fade.SetAlpha(screen, 0.0f);
		}
		if (isDelay && count > 0)
		{
			yield return new WaitForSeconds(screens[0].TransitionTime);
		}

		int index = 0;
		Raise(TransitionInStart, index, count);
		if (count > 0)
		{
			yield return StartCoroutine(fade.Fade(screens[index], 0.0f, 1.0f));
		}
		Raise(TransitionInEnd, index, count);

		while (true)
		{
			if (count > 0)
			{
				yield return new WaitForSeconds(screens[index].DisplayTime);
			}
			if (AssetsLoaded)
			{
				break;
			}
			if (count > 1)
			{
				yield return StartCoroutine(fade.Fade(screens[index], 1.0f, 0.0f));
				index = (index + 1) % count;
				yield return StartCoroutine(fade.Fade(screens[index], 0.0f, 1.0f));
			}
			else if (count == 0)
			{
				yield return null;
			}
		}

		Raise(TransitionOutStart, index, count);
		if (count > 0)
		{
			yield return StartCoroutine(fade.Fade(screens[index], 1.0f, 0.0f));
		}
		Raise(TransitionOutEnd, index, count);
	}

	private static void Raise(TransitionEvent transitionEvent, int identIndex, int indexCount)
	{
		if (transitionEvent != null)
		{
			transitionEvent(identIndex, indexCount);
		}
	}
}
