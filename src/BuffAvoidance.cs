/*
 * Declares a StatusBase subclass that adds no members of its own.
 */
using UnityEngine;

public class BuffAvoidance : StatusBase
{
}
