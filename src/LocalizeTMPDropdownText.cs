/*
 * Fills a TMP dropdown with the translations of the listed I2 Localization terms, in list order,
 * on every enable and on every language change, then reselects the index saved in the game
 * settings.
 */
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;

/// <summary>
/// 특정 로컬라이션 키 문자열들로 Dropdown을 초기화
/// </summary>
public class LocalizeTMPDropdownText : MonoBehaviour
{
    private TMP_Dropdown dropdown;
    /// <summary>
    /// 로컬라이즈된 전체 텍스트 중 옵션으로 넣을 키들 (ex. Screen_ScaleX, ...)
    /// 인스펙터에서 세팅
    /// </summary>
    public List<string> optionTerms = new List<string>();

    private void Awake()
    {
        dropdown = GetComponent<TMP_Dropdown>();
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so rebuilds happen only while this object is
        // enabled.
        LocalizationManager.OnLocalizeEvent += UpdateDropdownOptions;
        UpdateDropdownOptions();
    }

    private void OnDisable()
    {
        LocalizationManager.OnLocalizeEvent -= UpdateDropdownOptions;
    }

    public void UpdateDropdownOptions()
    {
        if (dropdown == null || optionTerms.Count == 0)
        {
            Debug.LogWarning("드롭다운 컴포넌트 없거나 세팅 X");
            return;
        }

        int savedScreenOption = SingletonPass<GameSettingManager>.instance.SettingData.screenDropdownValue;

        dropdown.ClearOptions();

        // 로컬라이제이션된 텍스트 리스트 생성
        List<TMP_Dropdown.OptionData> options = new();
        foreach (var term in optionTerms)
        {
            string localized = LocalizationManager.GetTranslation(term);
            options.Add(new TMP_Dropdown.OptionData(localized));
        }

        dropdown.AddOptions(options);
        // Reapplies the saved screenDropdownValue after the rebuild, so switching language keeps
        // the same entry selected.
        dropdown.value = savedScreenOption;

        // The caption is refreshed by hand only when the selected index lies inside the rebuilt
        // list, which keeps the indexer below in range.
        if (dropdown.options.Count > dropdown.value)
        {
            dropdown.captionText.text = dropdown.options[dropdown.value].text;
        }
    }
}
