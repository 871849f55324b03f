/*
 * Hides a scroll's identity behind a question mark. On enable it resets the background and icon to
 * the default material, turns the glow on and sizes both renderers from the parent scroll's
 * background scale. It also makes the parent's description hover open a popup whose title and body
 * are both '?'.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestionDeckDebuff : DeckDebuff
{
    protected List<Description> descList = new List<Description>();

    [SerializeField] private SpriteRenderer backgroundSpriteRenderer;
    [SerializeField] private SpriteRenderer iconSpriteRenderer;
    [SerializeField] private SpriteRenderer glowSpriteRenderer;

    protected void OnEnable()
    {
        base.OnEnable();

        Question();
        deckDebuffManager.ParentScroll.DescHandler.SetDescAction(SetDescItemList);
    }

    public void Question()
    {
        backgroundSpriteRenderer.material = defaultMat;
        iconSpriteRenderer.material = defaultMat;
        glowSpriteRenderer.enabled = true;

        backgroundSpriteRenderer.transform.localScale = deckDebuffManager.ParentScroll.BgSpriteRenderer.transform.localScale;
        // The icon is drawn at twice the background's scale, e.g. a background scale of 0.5 gives
        // the icon 1.
        iconSpriteRenderer.transform.localScale = deckDebuffManager.ParentScroll.BgSpriteRenderer.transform.localScale * 2;

        descList = deckDebuffManager.ParentScroll.GetDescItemList();
    }

    protected void SetDescItemList()
    {
        descList.Clear();
        descList.Add(new Description("?", "?", null));

        SingletonPass<GameDataManager>.instance.DescManager.gameObject.SetActive(true);
        SingletonPass<GameDataManager>.instance.DescManager.OpenDescriptionPopup(deckDebuffManager.ParentScroll.DescHandler, transform, descList);
    }

    protected override void DissolveAnim()
    {
        if (debuffSpriteRenderer == null || animator == null)
        {
            gameObject.SetActive(false);
            return;
        }
        debuffSpriteRenderer.material = dissolveMat;
        iconSpriteRenderer.material = dissolveMat;
        // The glow is given no dissolve material, so it is hidden outright while the other two
        // renderers dissolve.
        glowSpriteRenderer.enabled = false;
        animator.SetTrigger("Dissolve");
    }
}
