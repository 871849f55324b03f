/*
 * Drives one floating head: the root bobs up and down forever, and the sprite child fades in,
 * glows, flies at a target and hides when told to. Each command method kills and replaces the
 * shared headSeq, so a newer call cancels a pending glow or an unfinished flight. InitHead must
 * run before any glow change, because headID indexes both sprite lists.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class GiantTyrantHead : MonoBehaviour
{
    [SerializeField] private List<Sprite> headSpriteList = new List<Sprite>();
    [SerializeField] private List<Sprite> headGlowSpriteList = new List<Sprite>();
    [SerializeField] private SpriteRenderer headSpriteRenderer;
    [SerializeField] private ParticleSystem headExplosionEff;
    [SerializeField] private ParticleSystem headSpawnEff;
    [SerializeField] private ParticleSystem headGlowEff;
    [SerializeField] private AudioClip headSpawnSnd;
    [SerializeField] private AudioClip headSpawn2Snd;

    private int headID;
    private Material headSpriteMat;

    private bool isOnGlow;
    public bool IsOnGlow => isOnGlow;

    Sequence headYoyoSeq;
    Sequence headSeq;

    private void Start()
    {
        headSpriteMat = headSpriteRenderer.material;
        headSeq = DOTween.Sequence();
        headYoyoSeq?.Kill();
        headYoyoSeq = DOTween.Sequence();
        // The root rises 0.3 units above its starting local y and comes back, looping without end,
        // and each half takes a random time between 1.3 and 1.8 seconds.
        headYoyoSeq.Append(transform.DOLocalMoveY(transform.localPosition.y + 0.3f, Random.Range(1.3f, 1.8f)).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo));
    }

    public void InitHead(int id)
    {
        headID = id;
        headSpriteRenderer.sprite = headSpriteList[headID];
    }

    private void SetGlowSprite()
    {
        headSpriteRenderer.sprite = isOnGlow ? headGlowSpriteList[headID] : headSpriteList[headID];
    }

    public void OnActiveGlow()
    {
        headSeq?.Kill();
        headSeq = DOTween.Sequence();
        // The glow switches on only after a 0.5 second delay, and the root scale then snaps to 1.3
        // and springs back to 1 over 0.3 seconds.
        headSeq.AppendInterval(0.5f);
        headSeq.AppendCallback(() => 
        {
            isOnGlow = true;
            SetGlowSprite();
            transform.localScale = new Vector2(1.3f, 1.3f);
            transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
            headSpawnEff.Play();
            AudioController.PlaySound(headSpawnSnd);
            AudioController.PlaySound(headSpawn2Snd);
            headGlowEff.Play();
        });
    }

    public void OnAttackTarget(Transform target)
    {
        headSeq?.Kill();
        headSeq = DOTween.Sequence();
        headGlowEff.Stop();
        headSeq.Append(headSpriteRenderer.transform.DOMove(target.position, Random.Range(0.2f, 0.5f)));
        // When the sprite reaches the target, it loses its glow and its alpha drops to zero at
        // once; HeadActive is the method that brings it back.
        headSeq.OnComplete(() =>
        {
            isOnGlow = false;
            SetGlowSprite();
            headSpriteRenderer.DOFade(0f, 0f);
        });
    }

    public void HeadActive()
    {
        // The sprite starts one unit below its rest spot, so the 0.3 second fade-in is also a rise
        // to local y 0.
        headSpriteRenderer.transform.localPosition = new Vector3(0f, -1f, 0f);

        headSeq?.Kill();
        headSeq = DOTween.Sequence();
        headSeq.Append(headSpriteRenderer.DOFade(1f, 0.3f));
        headSeq.Join(headSpriteRenderer.transform.DOLocalMoveY(0f, 0.3f));
    }

    public void Fade(bool onFade)
    {
        // _FadeOn gets 1 for true and 0 for false, and the glow particles follow it only while the
        // head is glowing.
        headSpriteMat.SetFloat("_FadeOn", System.Convert.ToInt32(onFade));
        if (isOnGlow)
        {
            if (onFade)
                headGlowEff.Stop();
            else
                headGlowEff.Play();
        }
    }
}
