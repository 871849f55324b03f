/*
 * Grants a damage bonus to attack-type scrolls inside a trigger area around an owning scroll.
 * Setup stores the owner and bonus and sizes a circle collider from the owner's current-level
 * ScrollAmplifyEffect. Attack scrolls that enter the trigger get the bonus and are tracked;
 * leaving removes it. DisableAndClearAmplify strips the bonus from every tracked scroll and turns
 * detection off.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScrollRangeAmplifier : MonoBehaviour
{
    [SerializeField] private Collider2D rangeCollider;
    [SerializeField] private GameObject detectorObejct;
    
    private int amplifyValue;
    private Scroll ownerScroll;
    /// <summary>
    /// Tracks which scrolls currently hold this amplifier's bonus, so it is removed only from
    /// scrolls it was added to.
    /// </summary>
    private readonly HashSet<Scroll> detectedScrolls = new();

    public void Setup(Scroll owner, int damageValue)
    {
        ownerScroll = owner;
        amplifyValue = damageValue;

        // If the level has no amplify effect or the collider is not a circle, the collider keeps
        // its scene radius.
        var rangeEffect = ownerScroll.ScrollSO.GetEffectsByLevel(ownerScroll.ScrollInfo.EffectiveUpgradeLevel)
            .OfType<ScrollAmplifyEffect>()
            .FirstOrDefault();
        if (rangeEffect is not null)
        {
            if (rangeCollider is CircleCollider2D collider)
            {
                var radius = rangeEffect.Radius;
                collider.radius = radius;
                collider.radius = rangeEffect.Radius;
                // 시각화용 오브젝트: 지름 2배
                detectorObejct.transform.localScale = Vector3.one * radius * 2;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.TryGetComponent(out Scroll detected) && IsAttackType(detected))
        {
            // The owner never amplifies itself.
            if (detected == ownerScroll) return;
            
            detectedScrolls.Add(detected);
            detected.AddAmplifyDamage(amplifyValue);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.TryGetComponent(out Scroll detected))
        {
            if (detected == ownerScroll) return;
            
            // 죽거나 비활성화된 오브젝트 예외 처리 (OnDestory로 못잡는 경우)
            if (detected == null || !detected.gameObject.activeInHierarchy || IsAttackType(detected))
            {
                // Remove returns true only for tracked scrolls; the following null check matters
                // because a destroyed Unity object compares equal to null.
                if (detectedScrolls.Remove(detected))
                {
                    if(detected != null)
                        detected.RemoveAmplifyDamage(amplifyValue);
                }
            }
        }
    }

    private bool IsAttackType(Scroll scroll)
    {
        // Only scrolls whose deck data points to a ScrollSO of Attack, AttackDefense or
        // AttackDebuff type count.
        if (scroll.DeckData is null) 
            return false;
        
        if (scroll.DeckData.SO is ScrollSO scrollSO)
        {
            return scrollSO.DeckType == eDeckType.Attack || 
                   scrollSO.DeckType == eDeckType.AttackDefense ||
                   scrollSO.DeckType == eDeckType.AttackDebuff;
        }
        
        return false;
    }

    public void DisableAndClearAmplify()
    {
        foreach (var d in detectedScrolls)
        {
            d.RemoveAmplifyDamage(amplifyValue);
            Debug.Log($"{d.name} +값 제거");
        }
        
        detectedScrolls.Clear();
        // Disabling the component and collider stops further trigger callbacks from re-adding
        // bonuses after the set is cleared.
        enabled = false;

        if (rangeCollider) rangeCollider.enabled = false;
        if (detectorObejct) detectorObejct.SetActive(false);
    }
}
