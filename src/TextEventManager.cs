/*
 * Shows floating numbers for damage, shield hits and healing on a UI canvas, pooling the text
 * objects as children of one parent per kind. Each public method reuses the first inactive child,
 * or clones child 0 when all are busy. SetText places the text over the world position, then
 * DOTween moves and fades it, deactivating it at the end so it returns to the pool.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class TextEventManager : Singleton<TextEventManager>
{
    [SerializeField] private Camera _mainCamera;

    [SerializeField] private RectTransform _canvasRect;

    [SerializeField] private Transform _damageParent;
    [SerializeField] private Transform _shieldParent;
    [SerializeField] private Transform _healingParent;
    /// <summary>
    /// Alternates the drift direction between consecutive TextMove calls; starting true makes the
    /// first drift go left.
    /// </summary>
    private bool _isPreLeft = true;

    /// <summary>
    /// Canvas-local lift added to the converted point so the number starts above the target.
    /// </summary>
    Vector2 yOffset = new Vector2(0, 120f);

    protected override void Awake()
    {
        base.Awake();

        if (_mainCamera == null)
        {
            _mainCamera = Camera.main;
        }
    }
    void TextMove(GameObject obj)
    {
        // Sideways drift is a random 0.8 to 1.5 world units, left or right, over 1 second, running
        // alongside the vertical tweens.
        if (_isPreLeft)
        {
            obj.transform.DOMoveX(UnityEngine.Random.Range(obj.transform.position.x - 1.5f, obj.transform.position.x - 0.8f), 1f);
            _isPreLeft = false;
        }
        else
        {
            obj.transform.DOMoveX(UnityEngine.Random.Range(obj.transform.position.x + 0.8f, obj.transform.position.x + 1.5f), 1f);
            _isPreLeft = true;
        }

        // Rises 1.8 in 0.3 s, then fades out while dropping 2.6 in 0.7 s, ending 0.8 below its
        // start, and deactivates.
        obj.transform.DOMoveY(obj.transform.position.y + 1.8f, 0.3f).OnComplete(() =>
        {
            obj.GetComponent<TextMeshProUGUI>().DOFade(0f, 0.7f).SetEase(Ease.InQuad);
            obj.transform.DOMoveY(obj.transform.position.y - 2.6f, 0.7f).OnComplete(() =>
            {
                obj.SetActive(false);
            });
        });
    }
    void JustUpMove(GameObject obj)
    {
        // Healing numbers only rise 1.8 while fading over the same second.
        obj.transform.DOMoveY(obj.transform.position.y + 1.8f, 1f).OnComplete(() =>
        {
            obj.SetActive(false);
        });
        obj.GetComponent<TextMeshProUGUI>().DOFade(0f, 1f).SetEase(Ease.InQuad);
    }

    void SetText(Vector2 target, int damage, GameObject child, bool isJustUp = false)
    {
        // Converted to screen pixels, then to a point local to the text's canvas rectangle.
        Vector2 WorldPoint = _mainCamera.WorldToScreenPoint(target);
        TextMeshProUGUI child_2 = child.GetComponent<TextMeshProUGUI>();
        child_2.text =  damage.ToString();
        // A zero-duration fade restores the full opacity that a pooled object's previous use left
        // at 0.
        child_2.DOFade(1, 0f);

        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(child_2.canvas.transform as RectTransform, WorldPoint, Camera.main, out localPos);
        child_2.transform.localPosition = localPos + yOffset;
        
        child.SetActive(true);
        if (isJustUp)
        {
            JustUpMove(child);
        }
        else
        {
            TextMove(child);
        }
    }
    
    public void DamageHp(Vector2 target, int damage)
    {
        GameObject child;

        // Reuses the first inactive child; an active child is still animating.
        for (int i = 0; i < _damageParent.childCount; i++)
        {
            if (!_damageParent.GetChild(i).gameObject.activeSelf)
            {
                child = _damageParent.GetChild(i).gameObject;
                SetText(target, damage, child);
                return;
            }
        }

        // When all children are busy, clones child 0 under the same parent, so the parent must
        // hold at least one template child; the pool grows and is never trimmed here.
        child = Instantiate(_damageParent.GetChild(0).gameObject, _damageParent);
        SetText(target, damage, child);
        return;
    }


    public void DamageShield(Vector2 target, int damage)
    {
        GameObject child;

        for (int i = 0; i < _shieldParent.childCount; i++)
        {
            if (!_shieldParent.GetChild(i).gameObject.activeSelf)
            {
                child = _shieldParent.GetChild(i).gameObject;
                SetText(target, damage, child);
                return;
            }
        }

        child = Instantiate(_shieldParent.GetChild(0).gameObject, _shieldParent);
        SetText(target, damage, child);
    }

    public void Healing(Vector2 target, int value)
    {
        GameObject child;

        for (int i = 0; i < _healingParent.childCount; i++)
        {
            if (!_healingParent.GetChild(i).gameObject.activeSelf)
            {
                child = _healingParent.GetChild(i).gameObject;
                SetText(target, value, child, true);
                return;
            }
        }

        child = Instantiate(_healingParent.GetChild(0).gameObject, _healingParent);
        SetText(target, value, child, true);
    }
}
