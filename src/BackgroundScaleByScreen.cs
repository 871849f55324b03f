/*
 * Scales a sprite uniformly so it covers the main orthographic camera's whole view, matching the
 * axis that would otherwise leave a gap.
 */
using UnityEngine;

public class BackgroundScaleByScreen : MonoBehaviour
{
    public SpriteRenderer BackgroundSpriteRenderer => spriteRenderer;

    private Camera mainCamera;
    private SpriteRenderer spriteRenderer;

    public void ControlBackgroundSizeByScreen()
    {
        mainCamera = Camera.main;
        spriteRenderer = GetComponent<SpriteRenderer>();

        float screenRatio = mainCamera.aspect;
        float backgroundRatio = spriteRenderer.bounds.size.x / spriteRenderer.bounds.size.y;
        float scale = 0;

        // Bounds are in world units; with orthographicSize 5 and aspect 2 the view is 20 wide, so
        // a sprite 10 wide gets scale 2.
        if(screenRatio > backgroundRatio)
        {
            scale = (mainCamera.orthographicSize * 2 * screenRatio) / spriteRenderer.bounds.size.x;
            transform.localScale = new Vector2(scale, scale);
        }
        else
        {
            scale = mainCamera.orthographicSize * 2 / spriteRenderer.bounds.size.y;
            transform.localScale = new Vector2(scale, scale);
        }
    }
}
