using System;

/// <summary>
/// One enemy action: its kind and its value, rolled from minValue to maxValue where a range is set.
/// </summary>
[Serializable]
public class Pattern
{
    public EnemyPattern patternName;
    public int value;
    public int minValue;
    public int maxValue;
}
