/*
 * Holds one mystery event's data as an asset. The uiID matches a scene layout, and the asset also
 * stores its sprites, title, description, choices and a list of start conditions. AreConditionsMet
 * tells whether the event may be offered for a given relic manager.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "MysteryEventSO", menuName = "Scriptable Objects/MysteryEvent/Event Data")]
public class MysteryEventSO : ScriptableObject
{
    [Tooltip("씬에 배치된 MysterySceneData의 uiID와 매칭")]
    [SerializeField] private int uiID;
    [Header("연출 구성 요소")]
    [SerializeField] private Sprite[] backgroundImages;
    [SerializeField] private Sprite[] objectImages;
    [TextArea]
    [SerializeField] private string eventTitle;
    [TextArea]
    [SerializeField] private string description;
    [SerializeField] private List<MysteryEventChoice> eventchoices = new List<MysteryEventChoice>();
    [SerializeReference] // Unity가 이 수동적(SerializeReference) 직렬화를 통해 IEventCondition를 GUI 로 표현해줌.
    List<IEventCondition> conditions;

    public int UIID => uiID;
    public Sprite[] BackgroundImages => backgroundImages;
    public Sprite[] ObjectImages => objectImages;
    public string EventTitle => eventTitle;
    public string Description => description;
    public List<MysteryEventChoice> EventChoices => eventchoices;
    
    // 이벤트 시작 조건 확인 메서드
    public bool AreConditionsMet(RelicManager relicMgr)
    {
        // 조건이 없으면 기본적으로 true
        if (conditions == null || conditions.Count == 0) return true;

        // The conditions are combined with AND. The first unsatisfied condition returns false at
        // once, and the remaining conditions are not evaluated.
        foreach (var condition in conditions)
        {
            if (!condition.IsSatisfied(relicMgr)) return false;
        }
    
        return true;
    }
}
