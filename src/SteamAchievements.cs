/*
 * Static Steam achievement and stat helpers: each public call returns early unless Steam is
 * initialized, then sets the value and calls StoreStats only when the set succeeds; Initialize
 * adds callbacks that log the store results.
 */
using UnityEngine;
using Steamworks;

public static class SteamAchievements
{
	/// <summary>
	/// Static fields keep the callback objects referenced.
	/// </summary>
	private static Callback<UserStatsStored_t> _cbUserStatsStored;
	private static Callback<UserAchievementStored_t> _cbUserAchievementStored;

	public static void Initialize()
	{
		// The callbacks are created only once SteamManager raises OnInitialized.
		SteamManager.OnInitialized += () =>
		{
			_cbUserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
			_cbUserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);
		};
	}

	private static void OnUserStatsStored(UserStatsStored_t p)
	{
		Debug.Log($"[Steam] UserStatsStored: {p.m_eResult}");
	}

	private static void OnAchievementStored(UserAchievementStored_t p)
	{
		Debug.Log($"[Steam] AchievementStored: {p.m_rgchAchievementName}, {p.m_nCurProgress}/{p.m_nMaxProgress}");
	}

	// 단일 업적 해금 (닫힌 업적이든, 진행도형 업적이든 동일하게 호출 가능)
	public static void Unlock(eAchievement apiName)
	{
		if (!SteamManager.Initialized) return;
		
		// The enum member name is the achievement ID sent to Steam.
		string achievementId = apiName.ToString();
		// had and got are only logged and do not gate the unlock.
		bool had, got = SteamUserStats.GetAchievement(achievementId, out had);           // 콜백/권한 OK?
        Debug.Log($"[SteamDiag] GetAchievement -> got={got}, had={had}");

		Debug.Log($"[SteamDiag] Try unlock '{achievementId}'");
		if (SteamUserStats.SetAchievement(achievementId))
		{
			SteamUserStats.StoreStats();
		}
	}

	// (선택) 업적 클리어(리셋) - 개발 테스트용
	public static void Clear(string apiName)
	{
		if (!SteamManager.Initialized) return;
		if (SteamUserStats.ClearAchievement(apiName))
			SteamUserStats.StoreStats();
	}
    
	// (선택) 업적용 스탯 증가해서 "진행도형" 조건 달성에도 사용 가능
	public static void AddIntStat(string statName, int delta)
	{
		if (!SteamManager.Initialized) return;

		// A failed read counts as 0; stored 3 plus delta 2 writes 5.
		if (!SteamUserStats.GetStat(statName, out int current)) current = 0;
		if (SteamUserStats.SetStat(statName, current + delta))
			SteamUserStats.StoreStats();
	}

	public static void SetFloatStat(string statName, float value)
	{
		if (!SteamManager.Initialized) return;
		if (SteamUserStats.SetStat(statName, value))
			SteamUserStats.StoreStats();
	}
}
