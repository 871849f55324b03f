using DG.Tweening;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class EntityMessagePanel : MonoBehaviour
{
    [Header("▼ Entity Message")]
    [SerializeField] GameObject _massagePanel;      // 메세지 패널
    [SerializeField] GameObject _massageBox;        // 메세지 박스 (말하는 것 또는 어떤 상태인지 문구 표시)
    [SerializeField] TextMeshProUGUI _massageTMP;

    [Header("말풍선 옆에 '▼' 설정")]
    [SerializeField] bool isShowArrow;
    [SerializeField] TextMeshProUGUI _downArrowTMP; // ▼ 설정(isShowArrow가 true일 때 표시)

    /// <summary>
    /// 메세지 패널을 지정된 메세지를 띄우고 2초뒤 끄기
    /// </summary>
    /// <param name="key">로컬 키</param>
    /// <returns></returns>
    public IEnumerator Cor_MassageActive(string key)
    {
        // Timed messages always hide the arrow. Only ShowMessage starts the blink.
        _downArrowTMP.gameObject.SetActive(false);
        _massageTMP.text = string.Format("{0}", LocalizationManager.GetTranslation(key));

        _massagePanel.SetActive(true);
        // 대기
        yield return new WaitForSeconds(2);
        _massagePanel.SetActive(false);        
    }

    /// <summary>
    /// 메세지 패널을 지정된 메세지를 띄우고 닫지않기
    /// </summary>
    /// <param name="key"></param>
    public void ShowMessage(string key)
    {
        _massageTMP.text = string.Format("{0}", LocalizationManager.GetTranslation(key));

        _massagePanel.SetActive(true);
        // With isShowArrow off, BlinkArrow only hides the arrow and ends.
        StartCoroutine(BlinkArrow());
    }

    /// <summary>
    /// isShowArrow가 true일 때 '▼' 표시를 Fade in, out하는 함수
    /// </summary>
    /// <returns></returns>
    IEnumerator BlinkArrow()
    {
	    if (isShowArrow)
	    {
		    _downArrowTMP.gameObject.SetActive(true);

			// The arrow switches between white and clear every 0.5 seconds, a 1-second cycle, for
			// as long as the coroutine runs.
			while (true)
	        {
	            _downArrowTMP.color = Color.white;
	            yield return new WaitForSeconds(0.5f);
	            _downArrowTMP.color = Color.clear;
                yield return new WaitForSeconds(0.5f);
	        }
		}
		else
        _downArrowTMP.gameObject.SetActive(false);
    }

    /// <summary>
    /// 메세지 패널을 끄는 함수
    /// </summary>
    public void HideMessage()
    {
        _massagePanel.SetActive(false);
    }
}
