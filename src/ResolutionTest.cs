/*
 * Prepares the scene at start. It gives the player the character and weapon held by
 * GameDataManager. It then fits the camera to the stage zone within the screen's safe area, scales
 * the background to cover the view, and lets the scroll spawner set its zone.
 */
using UnityEngine;

public class ResolutionTest : MonoBehaviour
{
    [Header("Entites")]
    [SerializeField] private Player player;
    [SerializeField, Header("캐릭터 정보")] private PlayerCharacterSO _playerCharacter;

    [SerializeField] private SpriteRenderer background;

    [SerializeField] private ScrollSpawner scrollSpawner;
    [SerializeField] private FogEntrance fogCollider;
    [SerializeField] private SpriteRenderer stageZone;
    private Rect safeArea;

    void Start()
    {
        SetPlayer();
        SetStage();
    }

    void SetPlayer ()
    {
        PlayerCharacterSO playerCharacter = SingletonPass<GameDataManager>.instance.CurrentCharacterSO;
        player.SetCharacter(playerCharacter);
        player.SetWeapon(playerCharacter.WeaponSO);
    }

    void SetStage()
    {
        // GetSafeArea reads this field and sets camera.orthographicSize, which
        // ControlBackgroundSizeByScreen then uses, so these calls must stay in this order.
        safeArea = Screen.safeArea;
        GetSafeArea();
        ControlBackgroundSizeByScreen();
        scrollSpawner.SetZone();
    }
    

    public void ControlBackgroundSizeByScreen()
    {
        var camera = Camera.main;

        var cameraAspect = camera.aspect;
        var backgroundAspect = background.bounds.size.x / background.bounds.size.y;

        var scale = 0f;
        // Uniform scale matched to the tighter side: a 7.5x10 camera view against a 5x10
        // background gives scale 1.5, so the width fits and the height overflows.
        if (cameraAspect > backgroundAspect)
        {
            scale = (camera.orthographicSize * 2f) * cameraAspect / background.bounds.size.x;
            background.transform.localScale = new Vector2(scale, scale);
        }
        else
        {
            scale = (camera.orthographicSize * 2f) / background.bounds.size.y;
            background.transform.localScale = new Vector2(scale, scale);
        }
    }

    public float GetSafeArea()
    {
        var camera = Camera.main;
        var baseAspectRatio = (stageZone.bounds.max.x / stageZone.bounds.max.y);
        var safeAreaRatio = safeArea.width / safeArea.height;
        
        var yOffset = 0f;

        // A safe area wider than the zone fits the zone's height. A narrower one grows the view:
        // zone height 10 with ratios 0.5 vs 0.45 gives orthographicSize 5 × 1.11 ≈ 5.56, so the
        // zone's width fits.
        if (safeAreaRatio > baseAspectRatio)
        {
            camera.orthographicSize = stageZone.bounds.size.y / 2f;
            return yOffset;
        }

        var scale = baseAspectRatio / safeAreaRatio;
        camera.orthographicSize = (stageZone.bounds.size.y / 2f) * scale;

        return yOffset;
    }
}
