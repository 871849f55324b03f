using System;
using UnityEngine;

/// <summary>
/// 개체의 스탯 정보를 저장하는 클래스
/// </summary>
[System.Serializable]
public class Stats
{
    /// <summary>
    /// Base maximum HP, set in the inspector.
    /// </summary>
    [SerializeField] public int defaultMaxHp;           // 기본 최대 체력
    public int DefaultMaxHp { get { return defaultMaxHp; } }
}
