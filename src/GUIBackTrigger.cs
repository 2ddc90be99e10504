/// <summary>
/// A component listed under the Dash/UI add menu, holding one public flag, with an empty Update.
/// </summary>
[UnityEngine.AddComponentMenu("Dash/UI")]
public class GUIBackTrigger : UnityEngine.MonoBehaviour
{
    public void Update()
    {
    }

    public bool m_killApplication;
}
