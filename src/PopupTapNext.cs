/*
 * Declares a popup type that adds nothing to PopupBase.
 */
using UnityEngine;

public class PopupTapNext : PopupBase 
{
}
