/*
 * Shows the upgrade count as " x N" and plays a pop animation with a sound whenever the number
 * changes. preUpgradeCount holds the last shown value; it starts at 0, so the call from Start only
 * sets the text.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeCountPanel : MonoBehaviour
{
    [SerializeField]
    private Text upgradeCountText;
    [SerializeField]
    private Image upagradeCountImg;
    [SerializeField]
    private Color upgradeCountColor;

    [SerializeField]
    private AudioClip upgradeCountSnd;
    private int preUpgradeCount;

    private Sequence upgradeCountSeq;
    private float duration = 0.3f;

    private void Start()
    {
        SetCountText(0);
    }

    public void SetCountText(int upgradeCount)
    {
        upgradeCountText.text = $" x {upgradeCount}";

        // Only a real change animates: going from 2 to 3 pops, while setting 3 again just rewrites
        // the text.
        if(preUpgradeCount != upgradeCount)
        {
            // Killing the old sequence lets rapid changes restart cleanly from the 1.3 scale
            // instead of stacking tweens.
            upgradeCountSeq?.Kill();
            upgradeCountSeq = DOTween.Sequence();

            AudioController.PlaySound(upgradeCountSnd);

            transform.localScale = new Vector2(1.3f, 1.3f);
            upgradeCountText.color = upgradeCountColor;
            upagradeCountImg.color = upgradeCountColor;

            // Join runs the colour fades alongside the scale, so the panel shrinks back in 0.3
            // seconds while the colours return to white over 0.5 seconds.
            upgradeCountSeq.Append(
                transform.DOScale(1f, duration).SetEase(Ease.InOutSine));

            upgradeCountSeq.Join(
                upgradeCountText.DOColor(Color.white, 0.5f));
            upgradeCountSeq.Join(
                upagradeCountImg.DOColor(Color.white, 0.5f));
        }

        preUpgradeCount = upgradeCount;
    }
}
