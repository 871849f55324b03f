/*
 * Declares an empty class with no fields or methods.
 */
using Lean.Pool;
using UnityEngine;

public class DecayingShieldHandler
{
}
