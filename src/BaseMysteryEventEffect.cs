using System;
using UnityEngine;

/// <summary>
/// 미스터리 이벤트 로직 추상화 클래스
/// </summary>
[Serializable]
public class BaseMysteryEventEffect : IEventEffect
{
    protected MysteryEventUIManager mysteryEventUIMgr;
    
    /// <summary>
    /// 각 미스테리 이벤트의 메인 로직 실행
    /// </summary>
    /// <param name="onCompleteWithResultIndex">로직이 완료된 후 콜백(targetIndex)</param>
    /// <param name="choice"></param>
    public virtual void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)   // 미스터리 효과 적용
    {
        // The index is reported first, then the deck result UI is shown; mysteryEventUIMgr must be
        // injected beforehand or this throws.
        onCompleteWithResultIndex?.Invoke(0);
        
        mysteryEventUIMgr.ShowDeckResultIfAvailable();
    }
    public void InjectMysteryUI(MysteryEventUIManager uiManager)
    {
        mysteryEventUIMgr = uiManager;
    }
}
