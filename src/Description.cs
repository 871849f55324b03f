/*
 * Plain data for one description entry: a name, body text and an optional enum that names an
 * inline sprite.
 */
using System;
using UnityEngine;

public class Description
{ 
    public string descName;
    public string descTxt;
    public Enum spriteType;

    public Description(string name, string desc, Enum type = null)
    {
        this.spriteType = type;
        this.descName = name;
        this.descTxt = desc;
    }
}
