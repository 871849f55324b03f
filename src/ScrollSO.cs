using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// A scroll's deck effects are stored per upgrade level in levelEffects. Index 0 is the base level
/// and each next index is one upgrade more.
/// </summary>
[CreateAssetMenu(fileName = "ScrollSO_", menuName = "Scriptable Objects/ScrollSO")]
public class ScrollSO : SpawnableSO, IItemData
{
	[SerializeField] 
	eDeckType deckType;

	[SerializeField] 
	ScrollVisualSO customVisual;

	[Header("덱에서 제거할 수 있는지 여부")]
	[SerializeField]
	bool isRemovable = true;

	[Header("삭제 시 이 부적을 발동할지 여부")]
	[SerializeField]
	bool triggerOnRemoval = false;


	[Header("강화 유무에 따른 덱 효과")]
	[SerializeReference]
	private List<LevelEffect> levelEffects = new List<LevelEffect>();

	//IItemData 인터페이스 구현
	int IItemData.Id => ID;
	string IItemData.Name => DisplayName;
	string IItemData.Description => Description;
	eObjectRarity IItemData.Rarity => Rarity;
	Sprite IItemData.Icon => SpawnSprite;

	public eDeckType DeckType => deckType;
	public ScrollVisualSO CustomVisual => customVisual;
	public bool TriggerOnRemoval => triggerOnRemoval;
	public bool IsRemovable => isRemovable;
	/// <summary>
	/// The base description is the level 0 effect text.
	/// </summary>
	public override string Description => EffectDesc(0);

	/// <summary>
	/// Joins the effect texts of one level with ", ". The level is clamped, so a level past the
	/// last entry shows the highest one.
	/// </summary>
	public override string EffectDesc(int level = 0)
	{
		var sb = new StringBuilder();
		var effects = GetEffectsByLevel(level);
        
		for(int i=0; i< effects.Length; ++i)
		{
			sb.Append(effects[i].Description);
            
			//마지막 항목이 아니라면 구분자 추가
			if(i < effects.Length - 1)
				sb.Append(", ");
		}
		return sb.ToString();
	}

    /// <summary>
    /// Only the first effect of the level is checked for live deck data. Otherwise the plain text
    /// of the whole level is shown.
    /// </summary>
    public override string GetDynamicEffectDesc(DeckData deckData)
    {
        var effect = GetEffectsByLevel(deckData.UpgradeLevel).FirstOrDefault();
        if (effect == null) return string.Empty;

        // IPermanentDataEffect 인터페이스 확인
        if (effect is IPermanentDataEffect permanentEffect)
        {
            return permanentEffect.GetUpdatedDescription(deckData);
        }

        return EffectDesc(deckData.UpgradeLevel);
    }

    // Static Description for Item Info (No Dynamic Data like Mana Stacks)
	public override string GetStaticEffectDesc(int level)
	{
		var effects = GetEffectsByLevel(level);
		if (effects == null || effects.Length == 0) return string.Empty;

		var sb = new StringBuilder();
		for (int i = 0; i < effects.Length; i++)
		{
			var effect = effects[i];
			if (effect == null) 
			{
				continue;
			}

			// If effect implements IDynamicDescription, call GetStaticDescription()
			if (effect is IDynamicDescription dynamicEffect)
			{
				sb.Append(dynamicEffect.GetStaticDescription());
			}
			else
			{
				// Otherwise, use the effect's absolute description
				sb.Append(effect.Description);
			}

			if (i < effects.Length - 1)
				sb.Append(", ");
		}
		return sb.ToString();
	}

	/// <summary>
	/// Shows what the next upgrade changes. Numbers are paired by position, so "3 damage" becoming
	/// "5 damage" reads as 5(▲2) in green. If either text has no number, the changed span is
	/// coloured instead.
	/// </summary>
	public override string UpgradeDesc(int curLevel = 0)
	{
		// 강화할 레벨 (현재 레벨 + 1)
		int nextLevel = curLevel + 1;
        
		// 다음 레벨이 존재하지 않는다면 현재 설명 반환
		if (nextLevel >= levelEffects.Count || levelEffects[nextLevel] == null)
			return EffectDesc(curLevel);

		string currentDesc = EffectDesc(curLevel);
		string nextDesc = EffectDesc(nextLevel);
        
		// 설명이 동일하다면 그대로 반환
		if (currentDesc == nextDesc) return nextDesc;

		// 숫자(정수) 패턴 찾기
		var currentMatches = Regex.Matches(currentDesc, @"\d+"); 
		var nextMatches = Regex.Matches(nextDesc, @"\d+");

		// 숫자가 없는 단순 텍스트 변화라면 일반적인 diff 처리
		if (currentMatches.Count == 0 || nextMatches.Count == 0)
            return GetTextDiff(currentDesc, nextDesc);

		StringBuilder sb = new StringBuilder(nextDesc);
		// Match indices refer to nextDesc before any insert, so each insert pushes later positions
		// right by its own length.
		int offset = 0; // 문자열 삽입으로 인한 인덱스 밀림 보정

		// 숫자가 있는 경우 수치 차이 계산
		for (int i = 0; i < Mathf.Min(currentMatches.Count, nextMatches.Count); i++)
		{
			// A digit run too long for int fails to parse and counts as 0.
			int.TryParse(currentMatches[i].Value, out int curVal);
			int.TryParse(nextMatches[i].Value, out int nextVal);

			// 수치에 변화가 있다면 컬러 화살표 삽입
			if (nextVal != curVal)
			{
				int diff = nextVal - curVal;
				string color = diff > 0 ? "▲" : "▼";
				string change = $"<color=#00FF00>({color}{System.Math.Abs(diff)})</color>"; 

				// 숫자 바로 뒤에 삽입
				int insertIndex = nextMatches[i].Index + nextMatches[i].Length + offset;
				sb.Insert(insertIndex, change);
				offset += change.Length; // 다음 삽입을 위해 오프셋 갱신
			}
		}

		return sb.ToString();
	}

	// 텍스트를 비교해서 변화한 부분만 초록색으로 감싸는 유틸리티 함수
	private string GetTextDiff(string original, string changed)
	{

		// Takes the longest common prefix, then the longest common suffix of what remains, so the
		// two never overlap. "Deal 3" vs "Deal 5" wraps only "5".
		int prefixLen = 0;
		while (prefixLen < original.Length && prefixLen < changed.Length && original[prefixLen] == changed[prefixLen])
			prefixLen++;

		int suffixLen = 0;
		while (suffixLen < original.Length - prefixLen && 
			suffixLen < changed.Length - prefixLen && 
			original[original.Length - 1 - suffixLen] == changed[changed.Length - 1 - suffixLen])
			suffixLen++;

		// Zero when text was only removed. The colour tags then wrap an empty span.
		int diffLen = changed.Length - prefixLen - suffixLen;
		
		return changed.Substring(0, prefixLen) + 
			"<color=#00FF00>" + changed.Substring(prefixLen, diffLen) + "</color>" + 
			changed.Substring(prefixLen + diffLen);
	}


	/// <summary>
	/// One entry gives 0, meaning no upgrade is possible.
	/// </summary>
	public override int MaxLevel() => levelEffects.Count - 1;


	// 특정 레벨의 효과들 긁기
	public BaseDeckEffect[] GetEffectsByLevel(int level)
	{
		level = Mathf.Clamp(level, 0, levelEffects.Count - 1);
		return levelEffects[level]?.Effects;
	}


	// 기본 효과에 대해 새로운 LevelEffect 생성.
	private LevelEffect AddDefaultLevelEffect()
	{
		LevelEffect newLevelEffect = new LevelEffect();
		newLevelEffect.SetDefaults();
		return newLevelEffect;
	}

	private void BeginLevelHeader(int index)
	{
	}


	/// <summary>
	/// A per-level cooldown above 0 overrides the SpawnableSO cooldown. A value of 0 or less falls
	/// back to it.
	/// </summary>
	public override int GetCooldown(int level = 0)
	{
		level = Mathf.Clamp(level, 0, levelEffects.Count - 1);
        
		// 레벨별 쿨타임이 존재하는지 확인
		if (levelEffects.Count > level && levelEffects[level] != null)
		{
			int levelCooldown = levelEffects[level].Cooldown;
			
			// 레벨 쿨타임이 0보다 크면(설정되어 있으면) 레벨 쿨타임 사용
			if (levelCooldown > 0)
			{
				return levelCooldown;
			}
		}
        
		return Cooldown;
	}
}
