/*
 * Draws a predicted shot path with a LineRenderer by casting a 2D ray from startPos toward
 * startDir's left, reflecting it off reflective layers until it reaches a block or character, uses
 * up maxbounce bounces, or hits the loop cap. The first fog-tagged hit is passed through, and that
 * fog collider is skipped until a later hit lands above its top edge. The gradient switches to
 * lrGradient[1] when the path ends on an enemy and lrGradient[0] otherwise; Inactive clears the
 * points.
 */
using UnityEngine;
using System;

public class ExpectedPathLine : MonoBehaviour
{
    [SerializeField]
    private Transform startPos;
    [SerializeField]
    private Transform startDir;
    private LineRenderer lr;
    
    private float skinOffset = 0.01f;
    private string EnemyTag = "Enemy";
    private string FogTag = "Fog";

    private Collider2D ignoreFogCollider;
    private LayerMask blockMask;
    private LayerMask reflectiveMask;
    private LayerMask layerMask;

    [SerializeField]
    private Gradient[] lrGradient;

    void Start()
    {
        lr = GetComponent<LineRenderer>();
        blockMask = LayerMask.GetMask("Block", "Character");
        reflectiveMask = LayerMask.GetMask("Reflective", "ReflectiveFog", "ReflectiveWall");
        layerMask = blockMask | reflectiveMask;
        
        // Slot 0 takes the renderer's current gradient as the normal colour; the array needs at
        // least two entries because Draw reads slot 1.
        lrGradient[0] = lr.colorGradient;
    }

    public void Draw(int maxbounce)
    {
        Vector2 rayOrigin = startPos.position;
        Vector2 rayDir = -startDir.right;

        lr.positionCount = 1;
        lr.SetPosition(0, rayOrigin);
        ignoreFogCollider = null;

        bool fogIgnored = false;
        bool fogExited = false;

        int bounceCount = 0;
        // maxLoop caps passes so a cast that neither bounces nor stops, such as one with no hits
        // or only fog, cannot spin forever.
        int maxLoop = 30;
        int loopCount = 0;

        while (bounceCount < maxbounce && loopCount < maxLoop)
        {
            loopCount++;

            RaycastHit2D[] hits = Physics2D.RaycastAll(rayOrigin, rayDir, 100f, layerMask);
            // RaycastAll does not guarantee order, so hits are sorted nearest first to walk the
            // path in sequence.
            Array.Sort(hits, delegate(RaycastHit2D a, RaycastHit2D b) {
                return a.distance.CompareTo(b.distance);
                });

            foreach (RaycastHit2D hit in hits)
            {
                if(fogIgnored && !fogExited && ignoreFogCollider != null)
                {
                    float ignoreFogY_Pos = ignoreFogCollider.gameObject.transform.position.y;
                    float ignoreFogY_Size_Half = ignoreFogCollider.bounds.size.y * 0.5f;
                    // The fog's top edge is taken as its transform y plus half its bounds height.
                    float ignoreFogYAxisEdge = ignoreFogY_Pos + ignoreFogY_Size_Half;

                    if(hit.point.y > ignoreFogYAxisEdge) {
                        fogExited = true;
                        ignoreFogCollider = null;
                    }
                }

                if (ignoreFogCollider != null && hit.collider == ignoreFogCollider)
                    continue;

                // A hit whose layer bit is in blockMask ends the path at that point.
                if ((blockMask & (1 << hit.collider.gameObject.layer)) != 0)
                {
                    lr.colorGradient = hit.collider.CompareTag(EnemyTag) ? lrGradient[1] : lrGradient[0];

                    lr.positionCount++;
                    lr.SetPosition(lr.positionCount - 1, hit.point);

                    return;
                }
                else
                {
                    lr.colorGradient = lrGradient[0];

                    // Only the first fog met is passed through; a later fog hit falls to the
                    // reflective test.
                    if (!fogIgnored && hit.collider.CompareTag(FogTag))
                    {
                        fogIgnored = true;
                        ignoreFogCollider = hit.collider;
                        continue;
                    }
                    else if ((reflectiveMask.value & (1 << hit.collider.gameObject.layer)) != 0)
                    {
                        rayDir = Vector3.Reflect(rayDir, hit.normal);
                        // The new origin is nudged skinOffset along the reflected direction so the
                        // next cast does not hit the same surface at distance zero.
                        rayOrigin = hit.point + rayDir * skinOffset;

                        bounceCount++;

                        lr.positionCount++;
                        lr.SetPosition(lr.positionCount - 1, rayOrigin);

                        // Breaking recasts from the bounce point, discarding any hits beyond this
                        // surface.
                        break;
                    }
                }

            }
        }
    }

    public void Inactive()
    {
        for(int i = 0; i < lr.positionCount; i++) 
        {
            lr.SetPosition(i, Vector3.zero);
        }
        lr.positionCount = 0;
    }
}
