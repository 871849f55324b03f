using UnityEngine;

public class StageZone : MonoBehaviour
{
    SpriteRenderer stageZone;

    /// <summary>
    /// Sets the orthographic size so the whole stage sprite fits inside the screen safe area.
    /// </summary>
    public void ControlCameraToStageZone()
    {
        stageZone = GetComponent<SpriteRenderer>();
        Rect safeArea = Screen.safeArea;
        Camera cam = Camera.main;

        float targetRatio = stageZone.bounds.size.x / stageZone.bounds.size.y;
        float screenRatio = safeArea.width / safeArea.height;

        if (screenRatio >= targetRatio)
        {
            cam.orthographicSize = stageZone.bounds.size.y / 2;
        }
        else
        {
            // On a narrower screen the height grows by the ratio; e.g. target 2, screen 1 doubles
            // the half height.
            float heightRatio = targetRatio / screenRatio;
            cam.orthographicSize = (stageZone.bounds.size.y / 2) * heightRatio;
        }
        cam.orthographicSize *= Screen.height / safeArea.height;
    }
}
