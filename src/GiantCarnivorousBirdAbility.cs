/*
 * Runs a three-way random enemy pattern built around feathers that seal scrolls.
 * SelectPatternIndex picks the next index and rebuilds its description. AbilityDivision is hooked
 * to the enemy's ability event and acts on that stored index: 1 sends feathers onto unsealed
 * scrolls, 0 pulls every landed feather back and turns them into power, and 2 only plays the skill
 * animation. featherList is the shared state: it is filled when a feather lands, emptied by
 * retrieval and trimmed one at a time by FeatherDissolveEnd.
 */
using DG.Tweening;
using I2.Loc;
using Lean.Pool;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GiantCarnivorousBirdAbility : EnemyAbilityBase
{
    [SerializeField] private FeatherObject featherObj;
    [SerializeField] private BuffIcon featherSealIcon;
    [SerializeField] private BuffIcon featherRetrievalIcon;
    [SerializeField] private AudioClip featherSealSnd;
    [SerializeField] private AudioClip featherSealHitSnd;
    [SerializeField] private ParticleSystem featherRetrievalEff;
    [SerializeField] private AudioClip featherRetrievalSnd;

    private int powerUpNeedFeatherCount = 2; // 파워 상승에 필요한 feather 개수
    private int featherSealCount = 3;  // 봉인할 스크롤 개수
    /// <summary>
    /// Holds only feathers that have finished flying onto a scroll; one still in its tween is not
    /// counted here.
    /// </summary>
    private List<FeatherObject> featherList = new List<FeatherObject>(); // 퀴죄로된 feather 리스트  

    private DescInfo featherRetrievalDescInfo;
    private DescInfo featherSealDescInfo;

    /// <summary>
    /// The last two picked indices, oldest first, used to stop a third identical pick in a row.
    /// </summary>
    private List<int> patternPreList = new List<int>();
    private int patternIndex;

    // Ability 레벨 설정
    public override void SetAbility()
    {
        // 패턴순서가 정해져 있지만, turn에 따라 setup에서 설정한 값이 달라질 수 있음으로 여기서 패턴 설정
        _isSelectPattern = true;
        _selfEnemy.OnAbilityHandler += AbilityDivision;
        // Both descriptions are built now; the seal update runs last, so its text and icon are the
        // ones left in _descInfo and _Icon.
        UpdateFeatherRetrieval();
        UpdateFeatherSeal();
    }
    public override int SelectPatternIndex()
    {
        // 한번도 obj를 불렀을 때
        int minPatternIndex = 0;
        // Retrieval (0) becomes possible only once at least one feather has landed; with none the
        // roll is limited to 1 or 2.
        if (featherList.Count != 0)
        {
            minPatternIndex = 0;
        }
        else
        {
            minPatternIndex = 1;
        }

        // Integer Random.Range excludes the upper bound, so this yields 0 to 2, or 1 to 2.
        patternIndex = Random.Range(minPatternIndex, 3);

        if (patternPreList.Count == 2)
        {
            // After two identical picks the roll repeats until it differs; for example, history
            // [1, 1] with no feathers forces 2. The range always holds at least two values, so a
            // different value can come up.
            if (patternPreList[0] == patternPreList[1])
            {
                while (patternPreList.Contains(patternIndex))
                {
                    patternIndex = Random.Range(minPatternIndex, 3);
                }
            }
            // Slides the two-entry window: append the new pick, drop the oldest.
            patternPreList.Add(patternIndex);
            patternPreList.RemoveAt(0);
        }
        else
        {
            patternPreList.Add(patternIndex);
        }
        // For index 2 neither update case matches, so the previous description remains.
        UpdateDescriptionText();
        return patternIndex;
    }
    private void AbilityDivision()
    {
        switch (patternIndex)
        {
            case 0:
                StartCoroutine(Cor_FeatherRetrieval());
                _selfEnemy.SpriteController.SetSkillIndex(1);
                break;
            case 1:
                FeatherSeal();
                _selfEnemy.SpriteController.SetSkillIndex(2);
                break;
        }
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);
    }

    private IEnumerator Cor_FeatherRetrieval()
    {
        List<FeatherObject> tempList = new List<FeatherObject>();
        // Iterates a copy because featherList is modified inside the loop.
        tempList.AddRange(featherList);
        AudioController.PlaySound(featherRetrievalSnd);

        foreach (FeatherObject fo in tempList)
        {
            featherList.Remove(fo);
            fo.Retrieval(_selfEnemy.EffectTrs.position);
        }
        featherRetrievalEff.Play();
        yield return new WaitForSeconds(1f);
        // One power per two feathers, rounded down: 5 feathers give 2, a single feather gives 0.
        int powerUpCount = Mathf.FloorToInt(tempList.Count * (1f / (float)powerUpNeedFeatherCount));
        _selfEnemy.AddPower(powerUpCount);
    }

    // 수동부분보류
    private void FeatherRetrieval()
    {
        List<FeatherObject> tempList = new List<FeatherObject>();
        tempList.AddRange(featherList);
        AudioController.PlaySound(featherRetrievalSnd);

        foreach (FeatherObject fo in tempList)
        {
            featherList.Remove(fo);
            fo.Retrieval(_selfEnemy.EffectTrs.position);
        }

        int powerUpCount = Mathf.FloorToInt(tempList.Count * (1f / (float)powerUpNeedFeatherCount));
        _selfEnemy.AddPower(powerUpCount);
    }

    // spawner의 List에 들어있는 Scroll objects 들 중 뽑아서 Feathersealcount만큼 Feather spawn
    private void FeatherSeal()
    {
        if (ScrollSpawner.instance.SpawnedList.Count == 0)
        {
            return;
        }
        List<SpawnableItem> tempList = new List<SpawnableItem>();
        int tempCount = featherSealCount;

        foreach (SpawnObjectInfo item in ScrollSpawner.instance.SpawnedList)
        {
            // Scrolls that already carry any debuff turn are skipped, so a scroll is not sealed
            // twice.
            if (item.CurrentItem.debuffTurn.Count != 0)
            {
                continue;
            }
            tempList.Add(item.CurrentItem);
        }

        if (tempList.Count == 0)
        {
            return;
        }

        // Caps the feathers at the number of candidates; for example, 2 free scrolls give 2
        // feathers instead of 3.
        if (tempList.Count < featherSealCount)
        {
            tempCount = tempList.Count;
        }
        for (int i = 0; i < tempCount; i++)
        {
            SpawnableItem sealScroll = tempList[Random.Range(0, tempList.Count)];
            FeatherObject feather = LeanPool.Spawn(featherObj.gameObject, _selfEnemy.EffectTrs.position, Quaternion.identity).GetComponent<FeatherObject>();

            // Removing the chosen scroll keeps two feathers from targeting the same one.
            tempList.Remove(sealScroll);
            feather.SpriteRotation(sealScroll.transform);
            // Feathers leave 0.1 seconds apart and fly for 0.3 seconds; the seal is applied only
            // on arrival, so the scroll stays unsealed until then.
            feather.transform
                .DOMove(sealScroll.transform.position, 0.3f)
                .SetDelay(0.1f * i)
                .OnStart(()=> { AudioController.PlaySound(featherSealSnd); })
                .OnComplete(() => {
                    AudioController.PlaySound(featherSealHitSnd);
                    sealScroll.SetDebuff(ScrollDebuff.FeatherSeal);
                    sealScroll.SetDebuffTurn(ScrollDebuff.FeatherSeal, 0);
                    // Setup hands this ability and the target scroll to the feather; the feather
                    // joins featherList only at this point.
                    feather.Setup(this, sealScroll);

                    featherList.Add(feather);
                });
        }
    }

    public void FeatherDissolveEnd(FeatherObject fo)
    {
        featherList.Remove(fo);
        LeanPool.Despawn(fo);
        // Lifts the FeatherSeal debuff from the scroll this feather was attached to.
        fo.TargetScroll.OffDebuff(ScrollDebuff.FeatherSeal);
        Destroy(fo.gameObject);
    }

    private void UpdateFeatherRetrieval()
    {
        string patternName = LocalizationManager.GetTranslation(_patternNameLoc + "Keyword_FeatherRetrieval");
        string patternDesc = LocalizationManager.GetTranslation(_patternDescLoc + "Action_FeatherRetrieval");
        // {0} is the number of feathers needed per power and {1} a fixed 1.
        patternDesc = string.Format(patternDesc, powerUpNeedFeatherCount, 1);
        featherRetrievalDescInfo = new DescInfo { Title = patternName, Description = patternDesc, Type = eAbilityType.FeatherRetrieval };
        _descInfo = featherRetrievalDescInfo;
        _Icon = featherRetrievalIcon;
    }

    private void UpdateFeatherSeal()
    {
        string patternName = LocalizationManager.GetTranslation(_patternNameLoc + "Keyword_FeatherSeal");
        string patternDesc = LocalizationManager.GetTranslation(_patternDescLoc + "Action_FeatherSeal");
        patternDesc = string.Format(patternDesc, featherSealCount);
        featherSealDescInfo = new DescInfo { Title = patternName, Description = patternDesc, Type = eAbilityType.FeatherSeal };
        _descInfo = featherSealDescInfo;
        _Icon = featherSealIcon;
    }

    protected override void UpdateDescriptionText()
    {
        switch (patternIndex)
        {
            case 0:
                UpdateFeatherRetrieval();
                break;
            case 1:
                UpdateFeatherSeal();
                break;
        }
    }

    /// <summary>
    /// 반경 내 무작위 위치 계산 (Z축 고정)
    /// </summary>
    /// <param name="center">중심 월드 위치</param>
    /// <param name="minRadius">최소 반경</param>
    /// <param name="maxRadius">최대 반경</param>
    /// <param name="zKeep">Z축을 고정할 값</param>
    /// <returns>계산된 무작위 위치 (Z 고정)</returns>
    Vector3 GetRandomAround(Vector3 center, float minRadius, float maxRadius, float zKeep)
    {
        // 반경 랜덤 선택
        float angle = Random.Range(minRadius, maxRadius);

        // 원형 방향 생성 (라디안 변환)
        float randomAngle = Random.Range(0f, 360f) * Mathf.Deg2Rad;

        // 2D XY 평면 오프셋 계산
        Vector2 offset = new Vector2(Mathf.Cos(randomAngle), Mathf.Sin(randomAngle)) * angle;

        // 최종 위치 반환 (Z축 고정)
        return new Vector3(center.x + offset.x, center.y + offset.y, zKeep);
    }
}
