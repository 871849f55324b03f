/*
 * Effect that holds only data: it exposes a serialized detection radius and picks its description
 * key by upgrade status.
 */
using UnityEngine;

public class ScrollAmplifyEffect : BaseDeckEffect
{
    [SerializeField] private eUpgradeStatus currentStatus;
    [SerializeField] private float radius;      // 근처 탐지 반경

    protected override string DeckDescKey => currentStatus == eUpgradeStatus.Upgrade ? "Deck_Scroll_Amplify_Upgrade" : "Deck_Scroll_Amplify";

    public float Radius => radius;
}
