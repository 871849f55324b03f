/*
 * Gathers nearby scrolls in two steps. First, TriggerAmplifyEffect switches on the origin scroll's
 * range detector object. It gives that object's NearbyScrollDetector a radius and a detection
 * delay, and gives its CollectTrigger the originating projectile. When scrolls are reported,
 * OnScrollsDetected passes each scroll in the list to the user's ScrollCollector. The upgrade
 * status picks both the description key and the radius.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplosionEffect : BaseDeckEffect
{
    [SerializeField] private GameObject collectorTriggerPrefab;
    [SerializeField] private eUpgradeStatus upgradeStatus;

    private float detectDelay = 1;

    protected override string DeckDescKey => upgradeStatus == eUpgradeStatus.Upgrade ? "Deck_Fire_Attack_Upgrade" : "Deck_Fire_Attack";

    /// <summary>
    /// Upgrade gives a radius of 2.5; any other status gives 2.
    /// </summary>
    private float radius => upgradeStatus == eUpgradeStatus.Upgrade ? 2.5f : 2f;

    /// <summary>
    /// 근처 문서를 수집.
    /// </summary>
    public void OnScrollsDetected(Player user, List<Scroll> nearbyScrolls)
    {
        foreach (Scroll scroll in nearbyScrolls)
        {
            user.ScrollCollector.Collect(scroll);
        }
    }

    /// <summary>
    /// 근처 문서들로부터 효과를 받도록 함.
    /// </summary>
    public void TriggerAmplifyEffect(Scroll_Explosion originScroll, DragProjectile originProj)
    {
        GameObject huntingZone = originScroll.rangeDetector;
        huntingZone.SetActive(true);

        NearbyScrollDetector detector = huntingZone.GetComponent<NearbyScrollDetector>();
        // Each component is optional; a missing one is skipped rather than failing.
        if (detector != null)
        {
            detector.Init(radius, detectDelay);
        }

        CollectTrigger trigger = huntingZone.GetComponent<CollectTrigger>();
        if (trigger != null)
        {
            trigger.Setup(originProj);
        }
    }
}
