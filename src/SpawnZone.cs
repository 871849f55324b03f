/*
 * Turns the SpriteRenderer's bounds into a padded spawn rectangle, sizes wall colliders to the
 * zone and the camera view, and fits the fog's emission shape to the zone. SetStage must run
 * first: until then the bounds fields are zero and RandomPosition returns the origin.
 */
using AYellowpaper.SerializedCollections;
using UnityEngine;

public class SpawnZone : MonoBehaviour
{
    private SpriteRenderer spawnZone;
    private Camera mainCamera;
    [SerializeField] private ParticleSystem fog;

    public enum WallSide
    {
        Left = 0,
        Right = 1,
        Top = 2,
        Floor = 3
    }

    [Space(15)]
    [SerializeField] private SerializedDictionary<WallSide, BoxCollider2D> reflectiveColliders = new();
    [SerializeField] private SerializedDictionary<WallSide, BoxCollider2D> blockColliders = new();

    [Header("스폰 영역")]
    [SerializeField] private float padding;
    private float minX, maxX, minY, maxY;
    private Vector3[] points;

    public void SetStage()
    {
        mainCamera = Camera.main;
        spawnZone = GetComponent<SpriteRenderer>();

        
        // Dictionary entries are deconstructed into key and collider. A side that is not handled
        // by the switch leaves its collider unchanged.
        foreach (var (wallType, wallCollider) in reflectiveColliders)
        {
            SetReflectiveCollider(wallType, wallCollider);
        }

        foreach (var (wallType, wallCollider) in blockColliders)
        {
            SetBlockCollider(wallType, wallCollider);
        }

        SetFogShape();

        SetSpawnPoints();
    }

    /// <summary>
    /// Places walls 1 unit thick on the outside of the sprite's edges, as tall as the camera view.
    /// Example: a sprite 8 wide puts Left at offset -4.5 and Right at 4.5. Floor is not handled.
    /// </summary>
    private void SetReflectiveCollider(WallSide wallSide, BoxCollider2D boxCollider2d)
    {
        var height = mainCamera.orthographicSize * 2;
        var width = height * mainCamera.aspect;
        var spawnSpaceHeight = spawnZone.bounds.size.y;
        var spawnSpaceWidth = spawnZone.bounds.size.x;
        var spawnSpaceCenter = (Vector2)spawnZone.transform.position;

        var wallThickness = 1.0f;

        switch (wallSide)
        {
            case WallSide.Left:
                boxCollider2d.size = new Vector2(wallThickness, height);
                boxCollider2d.offset = new Vector2(-(spawnSpaceWidth / 2) - wallThickness / 2, 0);
                break;
            case WallSide.Right:
                boxCollider2d.size = new Vector2(wallThickness, height);
                boxCollider2d.offset = new Vector2(spawnSpaceWidth / 2 + wallThickness / 2, 0);
                break;
            case WallSide.Top:
                boxCollider2d.size = new Vector2(spawnSpaceWidth + wallThickness * 2, wallThickness);
                boxCollider2d.offset = (Vector2)spawnZone.transform.position +
                                       new Vector2(0, spawnSpaceHeight / 2 + wallThickness / 2);
                break;
        }
    }

    /// <summary>
    /// Places walls just outside the camera view, 0.1 further out. Example: orthographicSize 5 and
    /// aspect 1.6 give height 10 and width 16. Left then sits at -8.6, Right at 8.6, Floor at -5.5
    /// and Top at 5.6.
    /// </summary>
    private void SetBlockCollider(WallSide wallSide, BoxCollider2D boxCollider2d)
    {
        var height = mainCamera.orthographicSize * 2;
        var width = height * mainCamera.aspect;

        var wallThickness = 1.0f;

        var manualOffset = 0.1f;

        switch (wallSide)
        {
            case WallSide.Left:
                boxCollider2d.size = new Vector2(wallThickness, height + wallThickness * 2);
                boxCollider2d.offset = new Vector2(-(width / 2) - wallThickness / 2 - manualOffset, 0);
                break;
            case WallSide.Right:
                boxCollider2d.size = new Vector2(wallThickness, height + wallThickness * 2);
                boxCollider2d.offset = new Vector2(width / 2 + wallThickness / 2 + manualOffset, 0);
                break;
            case WallSide.Floor:
                boxCollider2d.size = new Vector2(width + wallThickness * 2, wallThickness);
                boxCollider2d.offset = new Vector2(0, -(height / 2) - (height / 2) / 10);
                break;
            case WallSide.Top:
                boxCollider2d.size = new Vector2(width + (wallThickness + manualOffset) * 2, wallThickness);
                boxCollider2d.offset = new Vector2(0, height / 2 + (height / 2) / 10 + manualOffset);
                break;
        }
    }

    private void SetFogShape()
    {
        var shapeModule = fog.shape;
        shapeModule.scale = new Vector3(spawnZone.bounds.size.x, spawnZone.bounds.size.y, 1);
        shapeModule.position = spawnZone.transform.position;

        fog.Clear();
        fog.Play();
    }

    private void SetSpawnPoints()
    {
        var spawnSpaceSize = spawnZone.bounds.size;
        var spawnSpaceCenter = (Vector2)spawnZone.transform.position;

        // Example: size 10, center 0 and padding 1 give minX -4 and maxX 4.
        minX = -spawnSpaceSize.x / 2 + spawnSpaceCenter.x + padding;
        maxX = spawnSpaceSize.x / 2 + spawnSpaceCenter.x - padding;
        minY = -spawnSpaceSize.y / 2 + spawnSpaceCenter.y + padding;
        maxY = spawnSpaceSize.y / 2 + spawnSpaceCenter.y - padding;

        // DrawLineList joins these in pairs, so the gizmo draws only the bottom and top edges.
        points = new[]
        {
            new Vector3(minX, minY, 0),
            new Vector3(maxX, minY, 0),
            new Vector3(minX, maxY, 0),
            new Vector3(maxX, maxY, 0)
        };
    }

    public Vector3 RandomPosition()
    {
        var x = Random.Range(minX, maxX);
        var y = Random.Range(minY, maxY);
        return new Vector3(x, y, 0);
    }

    public Vector3 RandomPositionWater(float fill)
    {
        var x = Random.Range(minX, maxX);
        // The upper Y bound rises from minY to maxY with the water fill; with fill 0.5, minY -4 and
        // maxY 4 the range ends at 0.
        var y = Random.Range(minY, minY + (maxY - minY) * fill);
        return new Vector3(x, y, 0);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLineList(points);
    }
}
