/*
 * Holds a quest entry's icon, count text, result score text and description handler for the
 * results UI.
 */
using UnityEngine;
using UnityEngine.UI;
public class QuestItem : MonoBehaviour
{
    [SerializeField] private Image _questIcon;
    [SerializeField] private Text _questCountText;
    [SerializeField] private Text _questResultScoreText;
    [SerializeField] private DescriptionHandler _descHandler;

    public void SetQuestItemData(QuestSO so, int count, int score)
    {
    }
}
