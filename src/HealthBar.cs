/*
 * Tracks a float health value and shows it as two fill images and a current/max text. Damage moves
 * the main fill at once while the delayed fill eases down behind it, and healing snaps both fills.
 * Health stays at or above zero and can exceed the maximum only when set up with overMax. Reaching
 * zero raises OnDeath unless neverDie was set.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 체력바. 메인 체력바는 즉시, 보조 체력바는 딜레이를 두고 줄어듭니다.
/// </summary>
public class HealthBar : MonoBehaviour, IDamageable
{
    [Header("체력바 UI")]
    [SerializeField] private Image mainFillImage;    // 메인 체력바 (즉시)
    [SerializeField] private Image delayedFillImage; // 보조 체력바 (딜레이)
    [SerializeField] private Text hpValueTxt;

    private float maxHealth;
    private float currentHealth;
    private bool isNeverDie;
    private bool isOverMax;

    public System.Action OnDeath;

    private Tween delayedFillTween;

    public void Setup(int maxHp, int curHp, bool neverDie = false, bool overMax = false)
    {
        maxHealth = maxHp;
        currentHealth = curHp;
        isNeverDie = neverDie;
        isOverMax = overMax;

        UpdateMainHealthBar();

        // 즉시 두 체력바를 같은 값으로 초기화
        if (delayedFillImage != null)
        {
            delayedFillImage.fillAmount = (float)curHp / maxHp;
        }
    }

    public void TakeDamage(float damage)
    {
        float previousHealth = currentHealth;
        // Example: max 100, health 80 and damage 30 leave 50; the main fill jumps to 0.5 while the
        // delayed fill eases from 0.8 down to 0.5.
        currentHealth -= damage;
        currentHealth = Mathf.Max(0, currentHealth);

        // 메인 체력바는 즉시 업데이트
        UpdateMainHealthBar();

        // 보조 체력바는 딜레이를 두고 애니메이션
        AnimateDelayedHealthBar(previousHealth / maxHealth, currentHealth / maxHealth);

        // Any hit that lands while health is already zero raises OnDeath again.
        if (currentHealth <= 0 && !isNeverDie)
        {
            Die();
        }
    }

    /// <summary>
    /// 체력 회복
    /// </summary>
    public void Heal(float amount)
    {
        // isNeverDie가 아닌데 체력이 0인 경우 리턴
        if (false == isNeverDie && currentHealth <= 0)
            return;

        // 최대체력 넘는지 체크
        if (isOverMax)
            currentHealth += amount;
        else
            currentHealth = Mathf.Clamp(currentHealth + amount, 0, maxHealth);

        UpdateMainHealthBar();

        // 딜레이 체력바도 즉시 업데이트
        if (delayedFillImage != null)
        {
            // A running drain tween is killed first so it cannot keep pulling the delayed fill
            // back down after the snap.
            if (delayedFillTween != null && delayedFillTween.IsActive())
            {
                delayedFillTween.Kill();
            }
            delayedFillImage.fillAmount = currentHealth / maxHealth;
        }
    }

    private void UpdateMainHealthBar()
    {
        if (mainFillImage != null)
        {
            // With overMax, health above the maximum gives a percent over 1; Image.fillAmount
            // clamps that to a full bar while the text still reads e.g. 120/100.
            float healthPercent = currentHealth / maxHealth;
            mainFillImage.fillAmount = healthPercent;

            hpValueTxt.text = $"{currentHealth}/{maxHealth}";
        }
    }

    private void AnimateDelayedHealthBar(float fromValue, float toValue)
    {
        if (delayedFillImage == null)
            return;

        // 기존 애니메이션 중지
        if (delayedFillTween != null && delayedFillTween.IsActive())
        {
            delayedFillTween.Kill();
        }

        // 부드러운 애니메이션 (체력 감소 시)
        if (toValue < fromValue)
        {
            // DOFillAmount starts from the fill's current position, not fromValue, so each new
            // drop continues from wherever the killed tween left off.
            delayedFillTween = DOTween.Sequence()
                .Append(delayedFillImage.DOFillAmount(toValue, 0.3f)
                    .SetEase(Ease.OutQuad));
        }
        else
        {
            // 체력 회복 시에는 즉시 업데이트
            delayedFillImage.fillAmount = toValue;
        }
    }

    private void Die()
    {
        OnDeath?.Invoke();
    }

    private void OnDestroy()
    {
        if (delayedFillTween != null && delayedFillTween.IsActive())
        {
            delayedFillTween.Kill();
        }
    }

    public float GetHealthPercent()
    {
        return currentHealth / maxHealth;
    }
}
