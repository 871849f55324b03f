/*
 * Shows an enemy's idle or skill sprite, chosen from an EnemySO by stored indexes, and lets
 * callers move it to another sorting layer and order, then restore a saved one. Setting the
 * EnemySO shows the idle sprite at once, so index changes appear only on the next IdleSprite or
 * SkillSprite call.
 */
using UnityEngine;

public class EnemySpriteController : MonoBehaviour
{
    SpriteRenderer spriteRenderer;
    EnemySO enemySO;
    int idleIndex;
    int skillIndex;
    /// <summary>
    /// These defaults are what RestoreOriginalSorting applies if SaveCurrentSorting was never
    /// called.
    /// </summary>
    string originalSortLayerName = "Entity";
    int originalSortOrder = 0;
    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
    public void SetEnemySO(EnemySO so)
    {
        enemySO = so;
        IdleSprite();
    }
    public void SetIdleIndex(int index)
    {
        idleIndex = index;
    }
    public void SetSkillIndex(int index)
    {
        skillIndex = index;
    }
    public void IdleSprite()
    {
        if (enemySO)
        {
            // idleIndex must be a valid index into IdleSpriteList.
            spriteRenderer.sprite = enemySO.IdleSpriteList[idleIndex];
        }
    }
    public void SkillSprite()
    {
        // A missing list or an index past its end leaves the current sprite unchanged.
        if (enemySO.SkillSpriteList != null && enemySO.SkillSpriteList.Count > skillIndex)
        {
            spriteRenderer.sprite = enemySO.SkillSpriteList[skillIndex];
        }
    }

    /// <summary>
    /// Call before SetSorting so RestoreOriginalSorting returns to the pre-change sorting.
    /// </summary>
    public void SaveCurrentSorting()
    {
        if (spriteRenderer == null)
        {
            return;
        }
        originalSortLayerName = spriteRenderer.sortingLayerName;
        originalSortOrder = spriteRenderer.sortingOrder;
    }

    public void SetSorting(string layerName, int order)
    {
        if (spriteRenderer == null)
        {
            return;
        }
        spriteRenderer.sortingLayerName = layerName;
        spriteRenderer.sortingOrder = order;
    }
    public void RestoreOriginalSorting()
    {
        if (spriteRenderer == null)
        {
            return;
        }
        spriteRenderer.sortingLayerName = originalSortLayerName;
        spriteRenderer.sortingOrder = originalSortOrder;
    }
}
