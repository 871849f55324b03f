using I2.Loc;
using UnityEngine;

/// <summary>
/// On the first start, stores the language I2 started in (the device language when the game has
/// it) as "InitialLanguage", which GameSettingManager.GetInitLanguage turns into the first setting.
/// </summary>
public static class InitialLanguageSetter
{
    public static void SetInitialLanguage()
    {
        if (PlayerPrefs.HasKey("InitialLanguage")) return;

        PlayerPrefs.SetString("InitialLanguage", LocalizationManager.CurrentLanguage);
    }
}
