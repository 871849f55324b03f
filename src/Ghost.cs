/*
 * Spawnable item with a random sprite and a second, reflective collider sized to match its main
 * collider, so projectiles bounce off it. Once hit, both colliders become triggers and it
 * dissolves.
 */
using UnityEngine;

public class Ghost : SpawnableItem
{
    #region Member
    [Header("Reflective")]
    [SerializeField] private Collider2D reflectiveCollider;
    [SerializeField] private Sprite[] ghostSprites;
    #endregion

    #region Implement Abstract
    public override void Setup(DeckData deckData, System.Action onTriggerEvent)
    {
        base.Setup(deckData, onTriggerEvent);
        // Random.Range with ints excludes the upper bound, so any index from 0 to Length - 1 can
        // be picked.
        int select = UnityEngine.Random.Range(0, ghostSprites.Length);
        spawnSpriteRenderer.sprite = ghostSprites[select];
    }

    public override void SetTransform(Vector3 pos, Quaternion rot, float scale)
    {
        base.SetTransform(pos, rot, scale);

        // Requires collider2d to be the same collider type as reflectiveCollider, since the cast
        // result is read directly.
        if(reflectiveCollider is BoxCollider2D boxCollider)
        {
            boxCollider.size = (collider2d as BoxCollider2D).size;
        }
        else if(reflectiveCollider is CircleCollider2D circleCollider)
        {
            circleCollider.radius = (collider2d as CircleCollider2D).radius;
        }

        // The main collider stays solid while the ghost is active.
        collider2d.isTrigger = false;
    }
    #endregion

    #region Implement item Action
    protected override void HitAction()
    {
        // Both become triggers so projectiles stop bouncing off a ghost that has been hit.
        collider2d.isTrigger = true;
        reflectiveCollider.isTrigger = true;
        DissolveAnim();
    }

    protected override void SetDescItemList()
    {
        descList.Clear();
        descList.Add(SingletonPass<GameDataManager>.instance.DescManager.GetFixedKeywords(eKeyword.PsySphere));
        base.SetDescItemList();
    }
    #endregion
}
