/*
 * Pops a debuff sprite in by scaling from zero to full size over 0.3 seconds on enable. OffDebuff
 * swaps in the dissolve material and fires the Animator's "Dissolve" trigger, and
 * OnEndDissolveAnim deactivates the object; without a renderer or animator it is deactivated at
 * once.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 덱 내 디버프 이펙트를 담당하는 클래스
/// </summary>
public class DeckDebuff : MonoBehaviour
{
    // 참조
    [SerializeField] protected DeckDebuffManager deckDebuffManager;
    [SerializeField] protected SpriteRenderer debuffSpriteRenderer;
    [SerializeField] protected Animator animator;

    [Header("Dissolve")]
    [SerializeField] protected Material defaultMat;
	[SerializeField] protected Material dissolveMat;

	protected void OnEnable()
	{
		if (debuffSpriteRenderer != null)
		{
			// Restores the default material, since an earlier dissolve leaves dissolveMat on the
			// renderer when the object is enabled again.
			debuffSpriteRenderer.material = defaultMat;
		}

        transform.localScale = Vector3.zero;
		transform.DOScale(1f, 0.3f);
    }

	/// <summary>
	/// 디버프 제거 함수 호출 부꺼
	/// </summary>
	public virtual void OffDebuff()
    {
		DissolveAnim();
    }

	protected virtual void DissolveAnim()
	{
		if (debuffSpriteRenderer == null || animator == null)
		{
			gameObject.SetActive(false);
			return;
		}

		debuffSpriteRenderer.material = dissolveMat;
		animator.SetTrigger("Dissolve");
	}

	public void OnEndDissolveAnim()
	{
		gameObject.SetActive(false);
	}
}
