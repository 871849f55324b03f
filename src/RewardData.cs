/*
 * Serializable reward pairing a RewardType with an asset, reading its sprite, description and
 * rarity from that asset.
 */
using System;
using UnityEngine;

[Serializable]
public class RewardData
{
	public RewardType rewardType;

	public IdentifiedObject data;

	//아이템, 유물이 가진 이미지는?
	public Sprite GetSprite()
	{
		// data must match rewardType or the cast throws; other types return null.
		switch (rewardType)
		{
			case RewardType.Scroll: return ((SpawnableSO)data).SpawnSprite;
			case RewardType.Relic:  return ((RelicSO)data).SpawnSprite;
			default: return null;
		}
	}

	//아이템, 유물이 가진 설명은?
	public string GetDesc(int level = 0)
	{
		switch (rewardType)
		{
			case RewardType.Scroll: return ((SpawnableSO)data).EffectDesc(level);
			case RewardType.Relic:  return ((RelicSO)data).Description;
			default: return null;
		}
	}


	//아이템, 유물의 레어리티
	public eObjectRarity Rarity
	{
		get
		{
			// Rarity follows the asset's real type, not rewardType; other assets count as Basic.
			switch (data)
			{
				case ScrollSO sc:       return sc.Rarity;
				case RelicSO  r:        return r.Rarity;
				default: return eObjectRarity.Basic;
			}
		}
	}
}
