/*
 * One serializable choice: its label, its result texts and the effects it runs.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MysteryEventChoice
{
    [TextArea]
    public string choiceText;

    [TextArea]
    public List<string> resultTexts = new();

    [SerializeReference]
    public List<IEventEffect> effects = new();
}
