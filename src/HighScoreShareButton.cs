/*
 * A MonoBehaviour whose OnEnable handler has an empty body.
 */
using UnityEngine;

public class HighScoreShareButton : MonoBehaviour
{
	void OnEnable ()
    {
	}
};
