/*
 * A deck item placed in the field that floats, takes hits, carries debuffs and dissolves when it
 * is used. Setup stores the DeckData, sprite, material, trigger callback and description action.
 * SetTransform then sizes the circle collider, places the item, caches the Rigidbody2D and picks
 * the random float strength and speed that FixedUpdate uses to bob it. For this reason nothing
 * floats until SetTransform has run. Trigger contacts with CollectTrigger and collisions from the
 * Projectile layer go to HitAction, which subclasses override. SetDebuff turns on a child of
 * debuffParentObj, SetDebuffTurn counts the turns, UpdateDebuffTurn counts them down, and
 * OffDebuff undoes the debuff.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System;
using System.Collections.Generic;
using DG.Tweening;
using Lean.Pool;
using I2.Loc;

public class SpawnableItem : MonoBehaviour
{
    /// <summary>
    /// Can be left empty in the inspector, because SetSortingGroup finds or adds one on first use.
    /// </summary>
    [SerializeField] private SortingGroup sortingGroup;
    [SerializeField] protected SpriteRenderer spawnSpriteRenderer;
    [SerializeField] protected Collider2D collider2d;

    [Header("Floating")]
    [SerializeField] protected bool useRigidbody;
    /// <summary>
    /// Min and max pairs are the bounds for the random values that SetTransform picks for each
    /// item.
    /// </summary>
    [SerializeField] private float minStrength = 0.1f; // 최소 상하로 움직이는 세기
    [SerializeField] private float maxStrength = 0.3f; // 최대 상하로 움직이는 세기
    [SerializeField] private float minSpeed = 0.5f; // 최소 상하로 움직이는 속도
    [SerializeField] private float maxSpeed = 1.0f; // 최대 상하로 움직이는 속도

    [Header("Dissolve")]
    [SerializeField] protected Material dissolveMat;
    [SerializeField] protected Animator animator;
    /// <summary>
    /// Read by OnEndDissolveAnim, and can be changed at runtime through SetSelfDestroy.
    /// </summary>
    [SerializeField] private bool selfDestroyAfterDissolve;

    [Header("FX")]
    [SerializeField] private GameObject spawnFX;
    [SerializeField] protected GameObject hitFX;

    [Header("Debuff")]
    [SerializeField] protected DeckDebuffManager debuffParentObj;

    [Header("Description")]
    [SerializeField] protected DescriptionHandler descHandler;

    protected DeckData deckData;
    protected List<Description> descList = new List<Description>();

    /// <summary>
    /// Debuffs set since the last UpdateDebuffTurn, which skip one countdown.
    /// </summary>
    private List<ScrollDebuff> startDebuffTurnList = new List<ScrollDebuff>();

    /// <summary>
    /// Remaining turns for each debuff. OffDebuff acts only on debuffs that have an entry here.
    /// </summary>
    public Dictionary<ScrollDebuff, int> debuffTurn = new Dictionary<ScrollDebuff, int>();

    public DeckData DeckData => deckData;
    public Rigidbody2D Rigidbody2D => rigidbody2d;
    public DescriptionHandler DescHandler => descHandler;
    public bool SelfDestroyAfterDissolve => selfDestroyAfterDissolve;

    public event Action OnDissolved;

    /// <summary>
    /// Filled in SetTransform, and null until then, so FixedUpdate does nothing before it.
    /// </summary>
    private Rigidbody2D rigidbody2d;
    /// <summary>
    /// Center of the bob, taken from the body in SetTransform or set directly through
    /// SetInitPosition.
    /// </summary>
    private Vector2 initialPosition; // 초기 위치
    private float floatStrength; // 상하로 움직이는 세기
    private float floatSpeed; // 상하로 움직이는 속도
    private event Action onTriggerEvent;

    private void FixedUpdate()
    {
        // DebuffElderlyFoxTrick turns the animator off, which also stops this bobbing while its
        // tweens move the item.
        if (rigidbody2d && !rigidbody2d.IsSleeping() && animator.enabled)
        {
            // With a strength of 0.2 and a speed of 1, the offset swings from -0.2 to 0.2, with a
            // period of 2π seconds.
            float newY = Mathf.Sin(Time.time * floatSpeed) * floatStrength;
            // Only Y moves, and X stays at initialPosition.x.
            Vector2 newPosition = new Vector2(0, newY) + initialPosition;

            rigidbody2d.MovePosition(newPosition);
        }
    }

    /// <summary>
    /// 아이템 셋업
    /// </summary>
    public virtual void Setup(DeckData deckData, Action onTriggerEvent = null)
    {
        this.deckData = deckData;

        spawnSpriteRenderer.sprite = deckData.SO.SpawnSprite;
        // A Scroll keeps its own material, and every other item gets the outline material from its
        // data.
        if(this is not Scroll) spawnSpriteRenderer.material = deckData.SO.OutlineMat;
    
        this.onTriggerEvent = onTriggerEvent;

        //설명 핸들러 설정
        if (descHandler != null)
        {
            // The handler calls SetDescItemList when a description is needed.
            descHandler.SetDescAction(SetDescItemList);
        }
    }

    /// <summary>
    /// 정렬 순서를 변경
    /// </summary>
    public void SetSortingGroup(int sortorder)
    {
        if (sortingGroup == null)
        {
            // Looks on the same object first, and only adds a new group on the Deck layer if none
            // exists.
            sortingGroup = GetComponent<SortingGroup>();
            if (sortingGroup == null)
            {
                sortingGroup = transform.gameObject.AddComponent<SortingGroup>();
                sortingGroup.sortingLayerName = "Deck";
            }
        }

        sortingGroup.sortingOrder = sortorder;
    }

    /// <summary>
    /// 아이템 스케일, 위치, 회전값 설정 (콜라이더도 설정)
    /// </summary>
    public virtual void SetTransform(Vector3 pos, Quaternion rot, float scale)
    {
        // 아이템 콜라이더 조정
        var bounds = spawnSpriteRenderer.bounds.size;
        if (collider2d is CircleCollider2D ccol)
        {
            // The radius is half the larger side of the sprite bounds, read before the sprite's
            // scale changes below. For example, bounds of 2×1 give 1, and a scale of 0.5 gives
            // 0.5.
            ccol.radius = bounds.x > bounds.y ? bounds.x / 2 : bounds.y / 2;
            ccol.radius *= scale;
        }

        // 설명 이미지 크기 조절
        if (descHandler != null)
        {
            descHandler.SetSize(spawnSpriteRenderer.sprite.rect.size);
            descHandler.transform.localScale = scale * Vector3.one;
        }

        // 아이템 조정
        if (this is not Scroll) spawnSpriteRenderer.transform.localScale = scale * Vector3.one;
        transform.position = pos;
        transform.rotation = rot;

        // Fetched only once, on the first call.
        if (!rigidbody2d) rigidbody2d = GetComponent<Rigidbody2D>();
        if (useRigidbody)
        {
            rigidbody2d.bodyType = RigidbodyType2D.Dynamic;
            rigidbody2d.gravityScale = 0;
        }
        if (rigidbody2d)
        {
            // The bob center is the body's position at this point.
            initialPosition = rigidbody2d.position;
        }

        // New random values on every call, inclusive of both bounds.
        floatStrength = UnityEngine.Random.Range(minStrength, maxStrength);
        floatSpeed = UnityEngine.Random.Range(minSpeed, maxSpeed);
    }
    public void SetInitPosition(Vector3 pos)
    {
        initialPosition = pos;
    }

    /// <summary>
    /// 생성시 Scale값을 Dotween을 활용하여 보여줌
    /// </summary>
    public void ScaleDotween(Vector3 scale)
    {
        gameObject.SetActive(true);
        // Grows from zero to the given scale over 0.3 s, overshooting slightly because of OutBack.
        transform.localScale = Vector3.zero;
        transform.DOScale(scale, 0.3f).SetEase(Ease.OutBack);

        // The effect is spawned as a child of the item and goes back to the pool after 1 s.
        if (spawnFX)
            LeanPool.Despawn(LeanPool.Spawn(spawnFX, transform), 1.0f);
    }

    /// <summary>
    /// 아이템 소모시 실행 (Animator 트리거 구현 : 자식 클래스에서 구현)
    /// </summary>
    public virtual void DissolveAnim()
    {
        // Turns the animator back on if ElderlyFoxTrick turned it off, so that the trigger plays.
        // This also resumes the bobbing in FixedUpdate.
        if (!animator.enabled) animator.enabled = true;
        spawnSpriteRenderer.material = dissolveMat;
        animator.SetTrigger("Dissolve");
        // Fires when the dissolve starts, and the animation's end is handled by OnEndDissolveAnim.
        OnDissolved?.Invoke();
    }

    /// <summary>
    /// 소모 애니메이션 실행 끝 Animatior에서 실행
    /// </summary>
    public void OnEndDissolveAnim()
    {
        if (selfDestroyAfterDissolve)
        {
            Destroy(gameObject);
        }
    }

    public void SetSelfDestroy(bool selfDestroy)
    {
        selfDestroyAfterDissolve = selfDestroy;
    }

    public void SetDebuff(ScrollDebuff debuff)
    {
        // Seal and FeatherSeal pass the Projectile layer and true to Util.SetExcludeLayer, and
        // OffDebuff passes false for the same debuffs.
        if (debuff == ScrollDebuff.Seal ||  debuff == ScrollDebuff.FeatherSeal)
        {
            Util.SetExcludeLayer(collider2d, LayerMask.NameToLayer("Projectile"), true);
        }
        else if (debuff == ScrollDebuff.Line)
        {
            // Line makes the collider solid and hands it to the LineDebuffObject on the matching
            // child.
            collider2d.isTrigger = false;
            debuffParentObj.transform.GetChild((int)debuff).GetComponent<LineDebuffObject>().SetCollider(collider2d);
        }
        else if (debuff == ScrollDebuff.ElderlyFoxTrick)
        {
            DebuffElderlyFoxTrick();
        }
        

        //활성화
        debuffParentObj.transform.GetChild((int)debuff).gameObject.SetActive(true);
    }

    //패턴 제한 버프 해제
    public void OffDebuff(ScrollDebuff debuff)
    {
        // A debuff applied only through SetDebuff, with no turn entry, is not turned off here.
        if (!debuffTurn.ContainsKey(debuff))
        {
            return;
        }

        if (debuff == ScrollDebuff.Seal || debuff == ScrollDebuff.FeatherSeal)
        {
            Util.SetExcludeLayer(collider2d, LayerMask.NameToLayer("Projectile"), false);
        }
        else if (debuff == ScrollDebuff.Line)
        {
            collider2d.isTrigger = true;
            debuffParentObj.transform.GetChild((int)debuff).GetComponent<LineDebuffObject>().OnDisableCollider();
        }

        // The entry is removed before the child's own OffDebuff runs.
        debuffTurn.Remove(debuff);
        debuffParentObj.transform.GetChild((int)debuff).GetComponent<DeckDebuff>().OffDebuff();
    }

    public void SetDebuffTurn(ScrollDebuff debuff, int turn)
    {
        // Keeps the larger count, so 3 then 2 stays 3, and 3 then 5 becomes 5.
        if (debuffTurn.ContainsKey(debuff))
            debuffTurn[debuff] = debuffTurn[debuff] > turn ? debuffTurn[debuff] : turn;
        else
            debuffTurn.Add(debuff, turn);

        // Marks the debuff so that the next UpdateDebuffTurn skips it.
        startDebuffTurnList.Add(debuff);
    }

    public void UpdateDebuffTurn()
    {
        if (debuffTurn != null && debuffTurn.Count != 0)
        {
            // Changes go into a separate list because OffDebuff removes keys, and the dictionary
            // cannot change while it is being enumerated.
            List<ScrollDebuff> turnOffList = new List<ScrollDebuff>();

            foreach (var debuff in debuffTurn)
            {
                // SetDebuffTurn(Seal, 2) followed by an update stays at 2, the next update gives
                // 1, and the one after gives 0 and removes it.
                if (!startDebuffTurnList.Contains(debuff.Key))
                {
                    turnOffList.Add(debuff.Key);
                }
            }

            foreach (var item in turnOffList)
            {
                debuffTurn[item]--;
                // Only an exact 0 turns the debuff off, for example 1 going down to 0.
                if (debuffTurn[item] == 0)
                {
                    OffDebuff(item);
                }
            }

            // The list is cleared only when the dictionary had entries.
            startDebuffTurnList.Clear();
        }
    }

    private void DebuffElderlyFoxTrick()
    {
        // The integer Range excludes its upper bound, so type is 0, 1 or 2.
        int type = UnityEngine.Random.Range(0, 3);
        animator.enabled = false;
        // Moves toward the middle: an item right of x=0 goes 3 left, and an item above y=2.5 goes
        // 3 down.
        float randomX = transform.localPosition.x > 0 ? -3 : 3;
        float randomY = transform.localPosition.y > 2.5f ? -3 : 3;

        switch (type)
        {
            case 0:     //x축 왔다갔다
                // A loop count of -1 with Yoyo swings back and forth with no end.
                gameObject.transform.DOLocalMoveX(transform.localPosition.x + randomX, UnityEngine.Random.Range(2f, 3f)).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                transform.DOLocalRotate(new Vector3(0, 0, 360), 4, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                break;
            case 1:    //y축 왔다갔다
                gameObject.transform.DOLocalMoveY(transform.localPosition.y + randomY, UnityEngine.Random.Range(2f, 3f)).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                transform.DOLocalRotate(new Vector3(0, 0, -360), 4, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                break;
            case 2:     //대각선 왔다갔다
                gameObject.transform.DOLocalMoveX(transform.localPosition.x + randomX, UnityEngine.Random.Range(2f, 3f)).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                // The diagonal first moves half the Y distance once, and then starts an endless Y
                // swing from its completion callback.
                gameObject.transform.DOLocalMoveY(transform.localPosition.y + randomY * 0.5f, UnityEngine.Random.Range(2f, 3f)).SetEase(Ease.Linear).OnComplete(() =>
                {
                    // From y=2.5 with a randomY of 3, newY is -0.5, which is clamped to 0.25, so
                    // the item swings between 2.5 and 0.25.
                    float newY = transform.localPosition.y - randomY;
                    if (newY > 4.8f)
                    {
                        newY = 4.8f;
                    }
                    else if(newY < 0.25f)
                    {
                        newY = 0.25f;
                    }

                    gameObject.transform.DOLocalMoveY(newY, UnityEngine.Random.Range(2f, 3f)).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                });
                transform.DOLocalRotate(new Vector3(0, 0, 360), 3, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                break;
        }
    }

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        // Trigger contacts count only from objects tagged CollectTrigger.
        if (other.CompareTag("CollectTrigger"))
        {
            HitAction();
        }
    }

    public virtual void OnCollisionEnter2D(Collision2D collision)
    {
        // OnCollisionEnter2D reports only non-trigger contacts, so with a trigger collider, hits
        // arrive through OnTriggerEnter2D instead.
        if (collision.gameObject.layer.Equals(LayerMask.NameToLayer("Projectile")))
        {
            HitAction();
        }
    }

    /// <summary>
    /// Empty here, so a hit does nothing unless a subclass overrides it.
    /// </summary>
    protected virtual void HitAction()
    {
    }

    /// <summary>
    /// Lets subclasses raise the callback that was passed to Setup.
    /// </summary>
    protected void OnTriggerEvent()
    {
        onTriggerEvent?.Invoke();
    }

    /// <summary>
    /// Returns a boxed Vector2 for a box collider, a float radius for a circle collider and null
    /// for anything else, so callers must check the type.
    /// </summary>
    public object GetSpriteShapeInfo()
    {
        var bounds = spawnSpriteRenderer.bounds.size;

        if (collider2d is BoxCollider2D)
            return (Vector2)bounds;
        else if (collider2d is CircleCollider2D)
            return bounds.x > bounds.y ? bounds.x / 2 : bounds.y / 2;

        return null;
    }

    protected virtual void SetDescItemList()
    {
        // Adds one title and text entry for each debuff that has turns. Debuffs without a case add
        // nothing.
        if(debuffTurn.Count != 0)
        {
            var titleText = "";
            var descText = "";
            foreach (var debuff in debuffTurn)
            {
                switch (debuff.Key)
                {
                    case ScrollDebuff.Seal:
                        titleText = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Seal");
                        descText = LocalizationManager.GetTranslation("PatternInfoDesc/Keyword_Seal2");
                        // The Seal text gets its remaining turn count formatted into it.
                        string turn = string.Format(descText, debuff.Value);

                        descList.Add(new Description(titleText, turn));
                        break;
                    case ScrollDebuff.Line:
                        titleText = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Vine");
                        descText = LocalizationManager.GetTranslation("PatternInfoDesc/Keyword_Vine2");
                        descList.Add(new Description(titleText, descText));
                        break;
                    case ScrollDebuff.WaterArea:
                        titleText = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_WaterArea");
                        descText = LocalizationManager.GetTranslation("PatternInfoDesc/Keyword_WaterArea");
                        descList.Add(new Description(titleText, descText));
                        break;
                    case ScrollDebuff.ElderlyFoxTrick:
                        titleText = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_ElderlyFoxTrick");
                        descText = LocalizationManager.GetTranslation("PatternInfoDesc/Keyword_ElderlyFoxTrick2");
                        descList.Add(new Description(titleText, descText));
                        break;
                    case ScrollDebuff.Seduction:
                        titleText = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Seduction");
                        descText = LocalizationManager.GetTranslation("PatternInfoDesc/Keyword_Seduction2");
                        descList.Add(new Description(titleText, descText));
                        break;
                    case ScrollDebuff.Question:
                        titleText = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Question");
                        descText = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Question");
                        descList.Add(new Description(titleText, descText));
                        break;
                    case ScrollDebuff.Prank:
                        titleText = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Prank");
                        descText = LocalizationManager.GetTranslation("DescKeyword/Keyword_Prank");
                        descList.Add(new Description(titleText, descText));
                        break;
                    case ScrollDebuff.Sulkiness:
                        titleText = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Sulkiness");
                        descText = LocalizationManager.GetTranslation("DescKeyword/Keyword_Sulkiness");
                        descList.Add(new Description(titleText, descText));
                        break;
                    case ScrollDebuff.FeatherSeal:
                        titleText = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_FeatherSeal");
                        descText = LocalizationManager.GetTranslation("DescKeyword/Keyword_FeatherSeal");
                        descList.Add(new Description(titleText, descText));
                        break;
                }
            }
        }

        // The manager object is activated before the popup is opened with descList.
        GameDataManager.instance.DescManager.gameObject.SetActive(true);
        GameDataManager.instance.DescManager.OpenDescriptionPopup(descHandler, transform, descList);
    }

    private void OnDestroy()
    {
        // Drops all subscribers so that they are not kept alive by a destroyed item.
        OnDissolved = null;
        onTriggerEvent = null;
    }
}
