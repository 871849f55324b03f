using UnityEngine;

/// <summary>
/// The battle's list of scrolls waiting to spawn; effects that cover the list lay their overlay on
/// its hover root.
/// </summary>
public class UIWaitingSpawnDeckManager : MonoBehaviour
{
    [SerializeField] private Transform hoverRoot;

    public Transform HoverRoot => hoverRoot;
}
