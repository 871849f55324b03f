/*
 * Creates a fox-fire obstruction that stays unrotated and dissolves on the first projectile that
 * enters its trigger, moving its hit effect to the contact point. The particle array needs at
 * least four entries, because index 3 is the hit burst and the others loop idly until a hit.
 */
using UnityEngine;

public class FoxFireObstruction : SpawnableItem
{
    [Header("Block")]
    [SerializeField] private Collider2D blockCollider;
    [SerializeField] private Transform spriteTrasform;
    [SerializeField] private ParticleSystem[] foxFireEff;
    [SerializeField] private AudioClip foxFireSnd;

    /// <summary>
    /// Every particle system starts, then index 3 is stopped, so only the idle effects show before
    /// a hit.
    /// </summary>
    private void Start()
    {
        for (int i = 0; i < foxFireEff.Length; i++)
        {
            foxFireEff[i].Play();
        }
        foxFireEff[3].Stop();
    }

    public override void Setup(DeckData deckData, System.Action onTriggerEvent)
    {
        base.Setup(deckData, onTriggerEvent);
    }

    public override void SetTransform(Vector3 pos, Quaternion rot, float scale)
    {
        // The passed rotation is replaced with Quaternion.identity, and the block collider copies
        // the size or radius of the base collider, so both colliders must have the same shape.
        base.SetTransform(pos, Quaternion.identity, scale);
        if(blockCollider is BoxCollider2D _blockBox)
            _blockBox.size = (collider2d as BoxCollider2D).size;
        else if(blockCollider is CircleCollider2D _blockCirc)
            _blockCirc.radius = (collider2d as CircleCollider2D).radius;
    }
    public override void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.layer.Equals(LayerMask.NameToLayer("Projectile")))
        {
            HitAction();
            var contactPoint = collider.ClosestPoint(transform.position);
            foxFireEff[3].transform.position = contactPoint;
            // Every effect stops first, so only the burst at the contact point keeps playing.
            for (int i = 0; i < foxFireEff.Length; i++)
            {
                foxFireEff[i].Stop();
            }
            foxFireEff[3].Play();
            AudioController.PlaySound(foxFireSnd);
        }
    }
    protected override void HitAction()
    {
        collider2d.isTrigger = true;
        DissolveAnim();
    }
    protected override void SetDescItemList()
    {
        descList.Clear();

        string nameText = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_FoxFire");
        string descText = I2.Loc.LocalizationManager.GetTranslation("PatternInfoDesc/Keyword_FoxFire2");
        descList.Add(new Description(nameText, descText));

        base.SetDescItemList();
    }
}
