/*
 * A quest asset of one quest type, holding lists of names, descriptions, icons and goal scores,
 * plus a base experience value.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "QuestSO", menuName = "Scriptable Objects/QuestSO")]
public class QuestSO : ScriptableObject
{
    [SerializeField] private eExpQuest _questType;
    [SerializeField] private List<string> _questNameList = new List<string>();
    [SerializeField] private List<string> _questDescription = new List<string>();
    [SerializeField] private List<UnityEngine.Sprite> _questIconList;
    [SerializeField] private List<int> _goalScore = new List<int>();
    [SerializeField] private int _baseExp;

    public eExpQuest QuestType => _questType;
    public List<string> QuestNameList => _questNameList;
    public List<string> QuestDescription => _questDescription;
    public List<Sprite> QuestIcon => _questIconList;
    public List<int> GoalScore => _goalScore;
    public int BaseExp => _baseExp;
}
