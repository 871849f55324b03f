/*
 * Creates a rock obstruction with three hit points that meets projectiles with solid colliders
 * instead of triggers. Each projectile collision except a potion projectile costs one point, plays
 * a hit sound and effect, and shows a more damaged sprite; at zero, both colliders become triggers
 * and the rock dissolves. One of three sprite variants is picked at setup and kept through every
 * damage stage.
 */
using Lean.Pool;
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;

public class RockObstruction : SpawnableItem
{
    [Header("Reflective")]
    [SerializeField] private Collider2D reflectiveCollider;

    [Header("Sprite")]
    [SerializeField] private SpriteRenderer _spriteRenderer;
    [SerializeField] private List<Sprite> _rockHp3SpriteList;
    [SerializeField] private List<Sprite> _rockHp2SpriteList;
    [SerializeField] private List<Sprite> _rockHp1SpriteList;
    [SerializeField] private ParticleSystem _rockTrailEff;
    [SerializeField] private ParticleSystem _rockHitEff;
    [SerializeField] private AudioClip[] _rockSetupSnd;
    [SerializeField] private AudioClip _rockHitSnd;


    private int rockHp = 3;
    private int rockID;

    public override void Setup(DeckData deckData, Action onTriggerEvent)
    {
        base.Setup(deckData, onTriggerEvent);

        // Integer Random.Range excludes the upper bound, so rockID is 0, 1 or 2, and each of the
        // three sprite lists needs at least three entries.
        rockID = UnityEngine.Random.Range(0, 3);
        rockHp = 3;
        _spriteRenderer.sprite = _rockHp3SpriteList[rockID];
        _rockTrailEff.gameObject.SetActive(false);
    }

    public override void SetTransform(Vector3 pos, Quaternion rot, float scale)
    {
        base.SetTransform(pos, rot, scale);

        if (reflectiveCollider is BoxCollider2D _blockBox)
            _blockBox.size = (collider2d as BoxCollider2D).size;
        else if (reflectiveCollider is CircleCollider2D _blockCirc)
            _blockCirc.radius = (collider2d as CircleCollider2D).radius;

        // Both colliders are made solid here, so projectiles arrive through OnCollisionEnter2D
        // rather than the trigger callback.
        collider2d.isTrigger = false;
        reflectiveCollider.isTrigger = false;
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
    }

    public override void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer.Equals(LayerMask.NameToLayer("Projectile")))
        {
            if (collision.gameObject.GetComponent<BaseProjectile>() is PotionProjectile)
                return;
            HitAction();
        }
    }

    public void PlayRockTrailEff() => _rockTrailEff.gameObject.SetActive(true);
    public void StopRockTrailEff() => _rockTrailEff.gameObject.SetActive(false);

    protected override void HitAction()
    {
        rockHp--;
        AudioController.PlaySound(_rockHitSnd, 0.9f);
        if (hitFX)
            LeanPool.Despawn(LeanPool.Spawn(hitFX, transform.position, Quaternion.identity), 1f);

        // From a fresh rock, the first hit takes 3 to 2 and shows the HP-2 sprite, and the second
        // takes 2 to 1 and shows the HP-1 sprite. The third reaches 0 and turns both colliders
        // into triggers, so later projectiles pass through while the rock dissolves.
        if (rockHp == 0)
        {
            collider2d.isTrigger = true;
            reflectiveCollider.isTrigger = true;
            DissolveAnim();
        }
        else
        {
            // As hit feedback, the rock pops to 1.5 scale and eases back to 1 over 0.3 seconds.
            transform.localScale = new Vector2(1.5f, 1.5f);
            transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
            switch (rockHp)
            {
                case 1:
                    _spriteRenderer.sprite = _rockHp1SpriteList[rockID];
                    break;
                case 2:
                    _spriteRenderer.sprite = _rockHp2SpriteList[rockID];
                    break;
            }
        }
    }

    protected override void SetDescItemList()
    {
        string nameText = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Rock");
        string descText = I2.Loc.LocalizationManager.GetTranslation("PatternInfoDesc/Keyword_Rock2");
        descList.Clear();
        // The current hit points go on a new line, so the text shows the damage taken so far.
        descList.Add(new Description(nameText, $"{descText}\nHp:{rockHp}"));

        base.SetDescItemList();
    }
}
