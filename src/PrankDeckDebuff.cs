/*
 * Scroll debuff that punishes the player at the end of their turn. On enable it hooks the battle's
 * turn-ended event and the parent scroll's dissolve event. At turn end it applies Suppression and
 * Break to the player and asks the parent scroll to switch this debuff off. Dissolving unhooks the
 * turn-end handler before the dissolve animation starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PrankDeckDebuff : DeckDebuff
{
    private Player player;

    [SerializeField] private SpriteRenderer backgroundSpriteRenderer;
    [SerializeField] private SpriteRenderer iconSpriteRenderer;

    protected void OnEnable()
    {
        base.OnEnable();

        deckDebuffManager.ParentScroll.OnDissolved += DissolveAnim;

        player = BattleSystem.instance.Player;
        BattleSystem.instance.OnMyTurnEnded += Prank;
    }

    private void Prank()
    {
        backgroundSpriteRenderer.transform.localScale = deckDebuffManager.ParentScroll.BgSpriteRenderer.transform.localScale;
        iconSpriteRenderer.transform.localScale = deckDebuffManager.ParentScroll.BgSpriteRenderer.transform.localScale;

        StartCoroutine(Cor_Prank());
    }

    private IEnumerator Cor_Prank()
    {
        player.StatusMgr.AddBuff(player.StatusMgr.GetDebuffBaseForType(eDebuffType.Suppression), 1);
        player.StatusMgr.AddBuff(player.StatusMgr.GetDebuffBaseForType(eDebuffType.Break), 2);

        // OffDebuff runs only after both debuffs are applied, so the player receives the full
        // effect before the parent scroll drops this debuff.
        deckDebuffManager.ParentScroll.OffDebuff(ScrollDebuff.Prank);

        yield return new WaitForSeconds(0.3f);
    }

    protected override void DissolveAnim()
    {
        if (debuffSpriteRenderer == null || animator == null)
        {
            gameObject.SetActive(false);
            return;
        }
        BattleSystem.instance.OnMyTurnEnded -= Prank;
        debuffSpriteRenderer.material = dissolveMat;
        animator.SetTrigger("Dissolve");
    }
}
