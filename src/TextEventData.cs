using UnityEngine;

/// <summary>
/// Serializable wrapper so an event asset can sit inside other serialized data.
/// </summary>
[System.Serializable]
public class TextEventData
{
    // ScriptableObject로 만든 개별 이벤트 데이터
    public MysteryEventSO eventData;
}
