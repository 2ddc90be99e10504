using UnityEngine;
using System.Collections;

/// <summary>
/// The fading kind of loading screen: below RootObject, the root of the loading GUI, each screen
/// (a LoadingScreenProperties object) comes and goes by its widgets' alpha, which moves between 0
/// and 1 over the screen's TransitionTime, in unscaled time.
/// </summary>
public class LoadingScreenTypeFade : MonoBehaviour
{
	[SerializeField]
	private GameObject m_rootObject;

	public GameObject RootObject
	{
		get { return m_rootObject; }
	}

	/// <summary>
	/// Sets the alpha of every widget of the screen.
	/// </summary>
	public void SetAlpha(LoadingScreenProperties screen, float alpha)
	{
		foreach (UIWidget widget in screen.GetComponentsInChildren<UIWidget>(true))
		{
			widget.alpha = alpha;
		}
	}

	/// <summary>
	/// Coroutine: fades the screen from one alpha to the other.
	/// </summary>
	public IEnumerator Fade(LoadingScreenProperties screen, float from, float to)
	{
		float elapsed = 0.0f;
		while (elapsed < screen.TransitionTime)
		{
			SetAlpha(screen, from + (to - from) * elapsed / screen.TransitionTime);
			yield return null;
			elapsed += Time.unscaledDeltaTime;
		}
		SetAlpha(screen, to);
	}
}
