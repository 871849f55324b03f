/*
 * Scroll debuff that deals a fixed 20 damage to the player when their turn ends and then asks the
 * parent scroll to switch this debuff off. It hooks the battle's turn-end event and the parent's
 * dissolve event on enable, and dissolving unhooks the turn-end handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SulkinessDeckDebuff : DeckDebuff
{
    private Player player;

    [SerializeField] private SpriteRenderer backgroundSpriteRenderer;
    [SerializeField] private SpriteRenderer iconSpriteRenderer;

    private int sulkinessDamage = 20;

    protected void OnEnable()
    {
        base.OnEnable();
        
        deckDebuffManager.ParentScroll.OnDissolved += DissolveAnim;

        player = BattleSystem.instance.Player;
        BattleSystem.instance.OnMyTurnEnded += Sulkiness;
    }

    private void Sulkiness()
    {
        // Both renderers take the background's scale, unlike the question-mark debuff, which
        // doubles the icon.
        backgroundSpriteRenderer.transform.localScale = deckDebuffManager.ParentScroll.BgSpriteRenderer.transform.localScale;
        iconSpriteRenderer.transform.localScale = deckDebuffManager.ParentScroll.BgSpriteRenderer.transform.localScale;

        StartCoroutine(Cor_Sulkiness());
    }

    private IEnumerator Cor_Sulkiness()
    {
        player.TakeDamage(sulkinessDamage);

        deckDebuffManager.ParentScroll.OffDebuff(ScrollDebuff.Sulkiness);

        // The 0.3 second wait comes after every effect, so none of them is delayed by it.
        yield return new WaitForSeconds(0.3f);
    }

    protected override void DissolveAnim()
    {
        if (debuffSpriteRenderer == null || animator == null)
        {
            gameObject.SetActive(false);
            return;
        }
        BattleSystem.instance.OnMyTurnEnded -= Sulkiness;
        debuffSpriteRenderer.material = dissolveMat;
        animator.SetTrigger("Dissolve");
    }
}
