/*
 * Serializable holder for one sprite, editable inside the icon dictionaries.
 */
using System;
using UnityEngine;

[Serializable]
public class BuffIcon
{
    public Sprite colorIcon;
}
