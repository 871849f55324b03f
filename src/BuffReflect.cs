/*
 * Declares a StatusBase subtype that adds no members of its own.
 */
using UnityEngine;

public class BuffReflect : StatusBase
{
}
