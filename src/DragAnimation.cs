/*
 * Shows a drag pointer sprite with a trail, picking sprites, trail parent and trail width by
 * platform, which Awake always sets to PC; Init resets to the ready sprite with no trail,
 * SetTouchSprite swaps sprites and starts the trail, and FinishDrag stops it.
 */
using AYellowpaper.SerializedCollections;
using UnityEngine;

public class DragAnimation : MonoBehaviour
{
    private enum PlatformType
    {
        PC, Mobile
    }
    
    [SerializeField] private SpriteRenderer spriteRenderer;
    /// <summary>
    /// Each platform's array needs at least two sprites: index 0 is the ready sprite and index 1 is
    /// the touch sprite.
    /// </summary>
    [SerializeField] private SerializedDictionary<PlatformType, Sprite[]> dragSprite;
    
    [Header("Trail Renderer")]
    [SerializeField] private TrailRenderer trail;
    [SerializeField] private SerializedDictionary<PlatformType, Transform> trailOffset;
    private float mobileTrailWidth = 0.3f;
    private float pcTrailWidth = 0.62f;
    
    private Animator animator;
    
    private PlatformType currentPlatform;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        
        currentPlatform = PlatformType.PC;
        // Passing false keeps the trail's local offset, so it sits relative to the platform's
        // offset transform.
        trail.gameObject.transform.SetParent(trailOffset[currentPlatform], false);
        trail.startWidth = currentPlatform == PlatformType.PC ? pcTrailWidth : mobileTrailWidth;
    }

    public void SetTrigger(string triggerName)
    {
        gameObject.SetActive(true);
        animator.SetTrigger(triggerName);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Init()
    {
        trail.enabled = false;
        // Clearing drops old trail points, so a later drag does not draw a streak from the
        // previous position.
        trail.Clear();
        SetReadySprite();
    }

    public void SetReadySprite()
    {
        spriteRenderer.sprite = dragSprite[currentPlatform][0];
    }

    public void SetTouchSprite()
    {
        trail.enabled = true;
        spriteRenderer.sprite = dragSprite[currentPlatform][1];
    }

    public void FinishDrag()
    {
        trail.enabled = false;
        trail.Clear();
    }
}
