/*
 * Flips targetPanel between active and inactive on each Toggle call, and does nothing when no
 * panel is assigned.
 */
using UnityEngine;

public class TogglePanel : MonoBehaviour
{
    [SerializeField] private GameObject targetPanel; // 활성/비활성 패널

    public void Toggle()
    {
        if (targetPanel == null)
            return;

        targetPanel.SetActive(!targetPanel.activeSelf);
    }
}
