/*
 * Declares a PopupMessage subtype that adds no members of its own.
 */
using UnityEngine;

public class PopupScrollMessage : PopupMessage
{
}
