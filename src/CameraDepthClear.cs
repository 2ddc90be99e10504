/*
 * Switches this object's camera between clearing only depth and clearing nothing, driven by
 * dispatched game events: death and the pause menu turn depth clearing on, while reset,
 * resurrection, menu and gameplay turn it off.
 */
using UnityEngine;

public class CameraDepthClear : MonoBehaviour
{

    private Camera m_camera = null;

    // Use this for initialization
    void Start()
    {
        m_camera = GetComponent<Camera>();
        // Starts with no clearing, so the camera draws over the existing buffer until an event
        // changes it.
        DepthClearOff();

        EventDispatch.RegisterInterest("OnGameReset", this);
        EventDispatch.RegisterInterest("OnSonicDeath", this);
        EventDispatch.RegisterInterest("OnSonicResurrection", this);
        EventDispatch.RegisterInterest("StartGameState", this);
    }

    private void DepthClearOn()
    {
        m_camera.clearFlags = CameraClearFlags.Depth;
    }

    private void DepthClearOff()
    {
        m_camera.clearFlags = CameraClearFlags.Nothing;
    }


    private void Event_OnGameReset()
    {
        DepthClearOff();
    }

    private void Event_OnSonicDeath()
    {
        DepthClearOn();
    }

    private void Event_OnSonicResurrection()
    {
        DepthClearOff();
    }

    private void Event_StartGameState(GameState.Mode state)
    {
        // Any other mode leaves the current clear flags unchanged.
        if (state == GameState.Mode.Menu || state == GameState.Mode.Game)
        {
            DepthClearOff();
        }
        else if (state == GameState.Mode.PauseMenu)
        {
            DepthClearOn();
        }
    }
}
