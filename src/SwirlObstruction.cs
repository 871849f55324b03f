/*
 * Creates a whirlpool obstruction that is not destroyed by hits: each time a projectile enters, it
 * spins and replays its effect at the contact point. It lasts a fixed number of turns, counting
 * down on the battle's turn-start event; it subscribes in Setup and unsubscribes when the count
 * reaches zero and it dissolves.
 */
using UnityEngine;
using DG.Tweening;

public class SwirlObstruction : SpawnableItem
{
    [Header("Block")]
    [SerializeField] private Collider2D blockCollider;
    [SerializeField] private Transform spriteTrasform;
    [SerializeField] private ParticleSystem swirlEff;
    [SerializeField] private AudioClip swirlSnd;

    private int _obstructionTurn = 2;
    private bool _isFirstturn = true;

    private void Start()
    {
        swirlEff.Stop();
        swirlEff.Play();
    }

    public override void Setup(DeckData deckData, System.Action onTriggerEvent)
    {
        base.Setup(deckData, onTriggerEvent);
        _obstructionTurn = 2;
        _isFirstturn = true;
        BattleSystem.instance.OnTurnStartedHandler += ObstructionTurnDown;
    }

    public override void SetTransform(Vector3 pos, Quaternion rot, float scale)
    {
        base.SetTransform(pos, rot, scale);
        // The block collider copies the size or radius of the base collider, so the two colliders
        // must have the same shape.
        if (blockCollider is BoxCollider2D _blockBox)
            _blockBox.size = (collider2d as BoxCollider2D).size;
        else if(blockCollider is CircleCollider2D _blockCirc)
            _blockCirc.radius = (collider2d as CircleCollider2D).radius;
    }

    public override void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.layer.Equals(LayerMask.NameToLayer("Projectile")))
        {
            RotateSwirl();
            var contactPoint = collider.ClosestPoint(transform.position);
            swirlEff.transform.position = contactPoint;
            swirlEff.Stop();
            swirlEff.Play();
            AudioController.PlaySound(swirlSnd);
        }
    }

    private void RotateSwirl()
    {
        // The sprite turns one full extra circle backward from its current angle over 1.5 seconds,
        // and FastBeyond360 keeps the 360 degrees from collapsing to no rotation.
        spriteTrasform.DORotate(new Vector3(0, 0, spriteTrasform.localEulerAngles.z - 360), 1.5f, RotateMode.FastBeyond360).SetEase(Ease.OutCubic);
    }

    public void ObstructionTurnDown(bool isFirst)
    {
        // The first turn start after Setup is skipped, so with a count of 2 the swirl dissolves on
        // the third turn start: skip, then 2 to 1, then 1 to 0.
        if (_isFirstturn)
        {
            _isFirstturn = false;
            return;
        }

        _obstructionTurn--;
        if (_obstructionTurn == 0)
        {
            collider2d.enabled = false;
            blockCollider.enabled = false;
            BattleSystem.instance.OnTurnStartedHandler -= ObstructionTurnDown;
            DissolveAnim();
        }
    }

    protected override void SetDescItemList()
    {
        descList.Clear();

        string nameText = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Whirlpool");
        string descText = I2.Loc.LocalizationManager.GetTranslation("PatternInfoDesc/Keyword_Whirlpool2");
        // The remaining turn count fills the placeholder, so the popup shows how many turns are
        // left.
        descText = string.Format(descText, _obstructionTurn);
        descList.Add(new Description(nameText, descText));

        base.SetDescItemList();
    }
}
