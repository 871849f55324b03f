using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One experience quest on the run result: what the run counted for it and the score it earned.
/// It fades in _delay seconds after it is switched on.
/// </summary>
public class UIBRPScoreListItem : MonoBehaviour
{
    [SerializeField] private CanvasGroup scoreCG;
    [SerializeField] private Image scoreBgImg;
    [SerializeField] private Sprite[] scoreBgSprites;
    [SerializeField] private Image questIconImg;
    [SerializeField] private Text questNameTxt;
    [SerializeField] private Text questCountTxt;
    [SerializeField] private Text questScoreTxt;

    public float _delay;

    private void OnEnable()
    {
        scoreCG.alpha = 0f;
        scoreCG.DOFade(1f, 0.3f).SetDelay(_delay);
    }

    /// <summary>
    /// Returns the quest's score. The abyss quest scores through AbyssScore. A quest without goals
    /// scores BaseExp per count; with goals, BaseExp per goal tier reached (the highest index whose
    /// goal is met: count at least the goal, or at most it for MinDeck), and 0 below the first.
    /// </summary>
    public int SetBRPScoreListItem(int questIndex, eResultType type)
    {
        var gameDataManager = SingletonPass<GameDataManager>.instance;
        QuestSO quest = gameDataManager.QuestSOList[questIndex];
        ExpQuestData questData = gameDataManager.stageProgressData.expQuestData;
        int count = questData.GetQuestCount(quest.QuestType);

        int tier = -1;
        for (int i = 0; i < quest.GoalScore.Count; i++)
        {
            bool reached = quest.QuestType == eExpQuest.MinDeck ? count <= quest.GoalScore[i] : count >= quest.GoalScore[i];
            if (reached) tier = i;
        }

        int score;
        if (quest.QuestType == eExpQuest.AbyssLevel)
            score = questData.AbyssScore();
        else if (quest.GoalScore.Count == 0)
            score = count * quest.BaseExp;
        else
            score = (tier + 1) * quest.BaseExp;

        scoreBgImg.sprite = scoreBgSprites[(int)type];
        questIconImg.sprite = Pick(quest.QuestIcon, tier);
        questNameTxt.text = LocalizationManager.GetTranslation(Pick(quest.QuestNameList, tier) ?? "");
        questCountTxt.text = count.ToString();
        questScoreTxt.text = $"+{score}";
        return score;
    }

    /// <summary>
    /// The tier's entry, the first one below any tier, or the default for an empty list.
    /// </summary>
    private static T Pick<T>(List<T> list, int tier)
    {
        return list == null || list.Count == 0 ? default : list[Mathf.Clamp(tier, 0, list.Count - 1)];
    }
}
