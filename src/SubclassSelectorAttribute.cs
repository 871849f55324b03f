using System;
using UnityEngine;

/// <summary>
/// Attribute to show a dropdown for selecting a concrete implementation of an interface
/// or a derived class of an abstract base class.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public sealed class SubclassSelectorAttribute : PropertyAttribute
{
    public SubclassSelectorAttribute() { }
}
