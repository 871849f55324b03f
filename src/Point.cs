using UnityEngine;

/// <summary>
/// This only holds two inspector flags and has no behavior of its own.
/// </summary>
public class Point : MonoBehaviour
{
    public bool flip; // 상하반전
    public bool rigid; // 고정 벽
}
