/*
 * Shows this object's children while a headstart runs and hides them otherwise. Near the end of
 * the headstart the desired state flips every frame, so the children blink. m_activated remembers
 * the children's current state, so they are switched only when the desired state changes.
 */
using UnityEngine;

public class HeadstartFX : MonoBehaviour {

    private bool m_activated = false;
    private bool m_blink = false;

    private void Start()
    {
        m_activated = false;
    }

    private void Update()
    {
        bool render = false;

        if (HeadstartMonitor.instance().isHeadstarting())
        {
            if (HeadstartMonitor.instance().isHeadstartNearlyFinished())
            {
                // The toggle happens once per frame, so the blink rate follows the frame rate.
                m_blink = !m_blink;
                render = m_blink;
            }
            else
            {
                render = true;
            }
        }
        else
        {
            render = false;
        }

        if (m_activated)
        {
            if (!render)
            {
                for (int i = 0; i < transform.GetChildCount(); i++)
                {
                    Transform c = transform.GetChild(i);
                    c.gameObject.SetActiveRecursively(false);
                }

                m_activated = false;
            }
        }
        else
        {
            if (render)
            {
                for (int i = 0; i < transform.GetChildCount(); i++)
                {
                    Transform c = transform.GetChild(i);
                    c.gameObject.SetActiveRecursively(true);
                }

                m_activated = true;
            }
        }
    }
}
