/*
 * Inherits the base behavior unchanged: reports result index 0, then shows deck results.
 */
using UnityEngine;

public class BaseRemoveScrollEffect : BaseMysteryEventEffect
{
}
