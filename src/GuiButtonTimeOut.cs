/// <summary>
/// A MonoBehaviour with no members of its own.
/// </summary>
public class GuiButtonTimeOut : UnityEngine.MonoBehaviour
{
}
