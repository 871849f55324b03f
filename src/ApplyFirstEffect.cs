using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// 이 효과 스크롤은 항상 맨앞에 배치됩니다.
/// </summary>
public class ApplyFirstEffect : BaseDeckEffect
{
    /// <summary>
    /// Carries no behaviour of its own; only the description key is set here.
    /// </summary>
    protected override string DeckDescKey => "Deck_ApplyFirst";
}
