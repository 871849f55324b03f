/*
 * Flashes a blood overlay image when HP is at or below a fraction of max HP. Start hides the image
 * and remembers its color at full alpha. BloodPulse then either snaps the image to that color and
 * fades it out, or just fades out whatever is showing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BloodFramePanel : MonoBehaviour
{
    [SerializeField]
    private Image bloodImg;

    [SerializeField]
    [Range(0f, 1f)]
    private float threshold = 0.10f;

    [SerializeField]
    private float pulseDuration = 1f;

    private Color saveColor;
    private Sequence bloodPulseSequence; // 시퀀스 변수

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        if (bloodImg == null)
        {
            bloodImg = this.gameObject.GetComponent<Image>();
        }

        //이미지 초기 색상 저장
        saveColor = bloodImg.color;
        // Alpha is forced to 1 so OncePulse always starts from a fully opaque flash, whatever
        // alpha the image was authored with.
        saveColor.a = 1f;

        //초기 알파 값 설정해주기
        bloodImg.color = new Color(saveColor.r, saveColor.g, saveColor.b, 0f);
    }

    #region cutinout
    public void BloodPulse(SaveStats stats)
    {
        // Stops any running fade first so a new call never competes with an earlier tween.
        bloodImg.DOKill();

        // Example: with MaxHp 200 and threshold 0.10, a CurrentHp of 20 or less pulses and 21
        // fades out.
        if (stats.CurrentHp <= (stats.MaxHp * threshold))
        {
            OncePulse();
        }

        else
        {
            bloodImg.DOFade(0f, pulseDuration).SetEase(Ease.OutQuad);
        }
    }

    private void OncePulse()
    {
        bloodImg.color = saveColor;
        bloodImg.DOFade(0f, pulseDuration).SetEase(Ease.OutQuad);
    }

    //루프 펄스
    private void LoopPulse()
    {
        //알파 값 초기화
        bloodImg.color = saveColor;

        bloodPulseSequence.Kill();
        bloodPulseSequence = DOTween.Sequence();

        bloodPulseSequence.Append(bloodImg.DOFade(1, pulseDuration)).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        bloodPulseSequence.Play();
    }
    #endregion

    private void OnDestroy()
    {
        bloodPulseSequence?.Kill();
        bloodImg.DOKill();
    }
}
