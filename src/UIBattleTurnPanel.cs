/*
 * Turn banner that activates itself, wipes a box in and fades a background up, holds, wipes the
 * box out from the other side, then reports completion and deactivates. Callers listen to
 * onTurnSequenceComplete to learn when the banner has finished. The text comes either from the
 * turn-state overload, which looks up a localized player or enemy string, or from
 * SetBattleTurnText before the parameterless OpenTurnPanel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIBattleTurnPanel : MonoBehaviour
{
    //배틀매니저에서 유닛 턴 시작때 타이틀 패널 열도록 설정하고 타이틀 패널 닫히면 턴 시작하도록 설정
    [HideInInspector] public UnityEvent onTurnSequenceComplete;
    //컴포넌트 참조 변수
    [SerializeField]
    private Image battleTurnBgImg;
    [SerializeField]
    private Image battleTurnBox;
    [SerializeField]
    private Text battleTurnTxt;

    public Text BattleTurnTxt => battleTurnTxt;

    //Sequence
    Sequence battleTurnSeq;

    private void OnEnable()
    {

    }

    //턴 패널 열기
    public void OpenTurnPanel(eTurnState turnState)
    {
        string text;
        // 아군 턴 타입일 때
        if (turnState == eTurnState.PlayerTurn)
        {
            text = I2.Loc.LocalizationManager.GetTranslation("Battle/Turn_Panel_Player");
            battleTurnTxt.text = text;
        }
        // 적군 턴 타입일 때
        else
        {
            text = I2.Loc.LocalizationManager.GetTranslation("Battle/Turn_Panel_Enemy");
            battleTurnTxt.text = text;
        }

        OpenTurnPanel();
    }

    public void OpenTurnPanel()
    {
        this.gameObject.SetActive(true);
        // Killing the earlier sequence before rebuilding skips its OnComplete, so a reopen in
        // mid-animation fires onTurnSequenceComplete once, for the run that finishes.
        battleTurnSeq.Kill();
        battleTurnSeq = DOTween.Sequence();

        //FULL
        SetAlpha(battleTurnBgImg, 0);
        battleTurnBox.fillOrigin = 0;
        battleTurnBox.fillAmount = 0;

        AudioController.PlayRandomSound(AudioController.Sounds.turnChange, 1, 0, 1);
        battleTurnSeq.Append(battleTurnBox.DOFillAmount(1f, 0.3f));
        battleTurnSeq.Join(battleTurnBgImg.DOFade(0.8f, 0.3f));
        battleTurnSeq.AppendInterval(0.8f);
        // This runs at the start of the 0.8 s hold while the box is full, so the origin switch is
        // invisible and the later drain empties from the opposite side.
        battleTurnSeq.JoinCallback(() => { battleTurnBox.fillOrigin = 1; });
        // Append returns the sequence, so OnComplete fires after the whole run, including the
        // background fade joined below. The run takes 0.3 + 0.8 + 0.3 = 1.4 s.
        battleTurnSeq.Append(battleTurnBox.DOFillAmount(0, 0.3f)).OnComplete(() =>
            {
                onTurnSequenceComplete?.Invoke();
                this.gameObject.SetActive(false);
            }
        );
        battleTurnSeq.Join(battleTurnBgImg.DOFade(0, 0.3f));
    }

    //프로퍼티: 텍스트 갱신 (유닛 관련 스크립트에서)
    public void SetBattleTurnText(string text)
    {
        battleTurnTxt.text = text;
    }

    //UI Alpha 설정 함수
    public void SetAlpha(Component uiComponent, float alpha)
    {
        if (uiComponent is Image img)
        {
            Color color = img.color;
            color.a = alpha;
            img.color = color;
        }

        else if (uiComponent is Text text)
        {
            Color color = text.color;
            color.a = alpha;
            text.color = color;
        }
    }
}
