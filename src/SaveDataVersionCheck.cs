/*
 * Upgrades loaded save data to the running application version. Each Check method compares the
 * stored gameVersion with Application.version, migrates only on a mismatch, and then stamps the
 * current version. Slot data gets default entries for any scroll, relic or character it lacks. A
 * slot saved at version 0.1.3 or earlier is deleted and returned as null, so callers must handle a
 * null result. Stage progress saved at 0.0.0 or earlier gets a fresh instance ID for every deck.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SaveDataVersionCheck
{
    public PublicSaveData CheckPublicSaveData(PublicSaveData data)
    {
        // 버전 업 할때마다 데이터 체크
        if (data.gameVersion != Application.version)
        {
            data.gameVersion = Application.version;
        }

        return data;
    }

    public SlotSaveData CheckSlotSaveData(int slot, SlotSaveData data)
    {
        // 버전 업 할때마다 데이터 체크
        if (data.gameVersion != Application.version)
        {
            // New scrolls and relics are added as not collected.
            foreach (var scrollSO in SingletonPass<GameDataManager>.instance.ScrollSOAllList)
            {
                if(data.deckCollection.ContainsKey(scrollSO.ID) == false)
                {
                    data.deckCollection.Add(scrollSO.ID, false);
                }
            }

            foreach (var relicSO in SingletonPass<GameDataManager>.instance.RelicSOAllList)
            {
                if (data.relicCollection.ContainsKey(relicSO.ID) == false)
                {
                    data.relicCollection.Add(relicSO.ID, false);
                }
            }

            foreach (var characterSO in SingletonPass<GameDataManager>.instance.CharacterSOs)
            {
                if (data.characterUnlock.ContainsKey(characterSO.ID) == false)
                {
                    // New characters start locked, with clear level -1 and 0 experience.
                    data.characterUnlock.Add(characterSO.ID, false);
                    data.clearLevel.Add(characterSO.ID, -1);
                    data.characterExp.Add(characterSO.ID, 0);
                }
            }

            // The default entries are filled in before this version test, so a slot that is about
            // to be deleted is still changed in memory first.
            if (VersionCheck("0.1.3", data.gameVersion))
            {
                SingletonPass<GameDataManager>.instance.RemoveSlotData(slot);
                data = null;
                return data;
            }

            data.gameVersion = Application.version;
        }

        return data;
    }

    public StageProgressData CheckStageProgressGameSaveData(int slot, StageProgressData data)
    {
        bool isChanged = false;

        if (data.gameVersion != Application.version)
        {
            // 각 인스턴스 아이디 미리 발급해두기
            if (isChanged || VersionCheck("0.0.0", data.gameVersion))
            {
                List<SaveDeckData> newList = new List<SaveDeckData>();
                for (int i = 0; i < data.playerDecks.Count; i++)
                {
                    SaveDeckData deck = data.playerDecks[i];
                    deck.instanceId = Guid.NewGuid().ToString();
                    newList.Add(deck);
                }

                data.playerDecks.Clear();
                data.playerDecks = newList;
                isChanged = true;
            }

            data.gameVersion = Application.version;
        }

        return data;
    }

    public Map.Map CheckMapSaveData(Map.Map data)
    {
        if (data.gameVersion != Application.version)
        {
            data.gameVersion = Application.version;
        }

        return data;
    }

    public SettingData CheckSettingSaveData(SettingData data)
    {
        if (data.gameVersion != Application.version)
        {
            data.gameVersion = Application.version;
        }

        return data;
    }

    /// <summary>
    /// Returns true when savever is at or below prever, comparing major, then minor, then patch
    /// numbers. For example, prever "0.1.3" with savever "0.1.2" returns true, while savever
    /// "0.2.0" returns false at the minor part. Both strings need at least three dot-separated
    /// numeric parts, because int.Parse throws on non-numeric text.
    /// </summary>
    private bool VersionCheck(string prever, string savever)
    {
        // 체크하려는 버전
        int[] isCurVesionUP = Array.ConvertAll(prever.Split('.'), int.Parse);

        // "sav~~~.json"에 저장되어있던 버전
        int[] newest = Array.ConvertAll(savever.Split('.'), int.Parse);

        if (newest[0] != isCurVesionUP[0])
        {
            if (newest[0] > isCurVesionUP[0])
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        if (newest[1] != isCurVesionUP[1])
        {
            if (newest[1] > isCurVesionUP[1])
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        if (newest[2] > isCurVesionUP[2])
        {
            return false;
        }

        return true;
    }
}
