/*
 * Draws a stretched sprite between two Scroll objects, puts the Line debuff on both, and keeps
 * itself anchored, sized and rotated to them every frame. When either end is collected or set to
 * self-destroy, it closes its description, removes the debuff from both ends and dissolves, and
 * after that it stops following them. SetLine must run before the first Update, because Update
 * reads both Scroll references without a null check.
 */
using Lean.Pool;
using System.Collections.Generic;
using UnityEngine;

public class LineObstruction : MonoBehaviour
{
    [SerializeField] private SpriteRenderer _spriteRenderer;
    [SerializeField] private BoxCollider2D _collider2D;

    [Header("Dissolve")]
    [SerializeField] private Material _dissolveMat;
    [SerializeField] private Animator _animator;

    [Header("Description")]
    [SerializeField] protected DescriptionHandler _descHandler;
    [SerializeField] protected Transform _descCanvas;

    [Header("Effect")]
    [SerializeField] private AudioClip _lineEffSnd;
    protected List<Description> _descList = new();

    private bool _isDissolve = false;
    private GameObject _startDeckObj;
    private GameObject _endDeckObj;

    private Scroll _startDeck;
    private Scroll _endDeck;

    private Vector2 newPos;
    private float rotZ;

    private void Update()
    {
        if (_isDissolve)
            return;

        // Any one of these four conditions ends the link. DissolveAnim sets _isDissolve, so this
        // cleanup runs only once, but the line is still repositioned for the rest of this frame.
        if (_startDeck.IsCollected || _endDeck.IsCollected || _startDeck.SelfDestroyAfterDissolve || _endDeck.SelfDestroyAfterDissolve)
        {
            GameDataManager.instance.DescManager.DestroyCheck(_descHandler);
            _descHandler.gameObject.SetActive(false);
            _startDeck.OffDebuff(ScrollDebuff.Line);
            _endDeck.OffDebuff(ScrollDebuff.Line);
            AudioController.PlaySound(_lineEffSnd);
            DissolveAnim();
        }

        transform.position = _startDeckObj.transform.position;
        // The width equals the distance between the two ends and the sprite keeps its height; the
        // description canvas is scaled to the same size.
        _spriteRenderer.size = new Vector2(Vector2.Distance(_startDeckObj.transform.position, _endDeckObj.transform.position), _spriteRenderer.size.y);
        _descCanvas.localScale = _spriteRenderer.size;

        newPos = _endDeckObj.transform.position - _startDeckObj.transform.position;
        // The line is anchored at the start and turned toward the end: ends at (0,0) and (3,4)
        // give a width of 5 and an angle of about 53.13 degrees.
        rotZ = Mathf.Atan2(newPos.y, newPos.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(0, 0, rotZ);
    }
    public void SetLine(GameObject start, GameObject end)
    {
        // Registers the popup builder, then gives both ends the Line debuff with a turn count of
        // 0.
        _descHandler.SetDescAction(SetDescItemList);
        _startDeck = start.GetComponent<Scroll>();
        _endDeck = end.GetComponent<Scroll>();
        _startDeckObj = start.gameObject;
        _endDeckObj = end.gameObject;
        _startDeck.SetDebuff(ScrollDebuff.Line);
        _startDeck.SetDebuffTurn(ScrollDebuff.Line, 0);
        _endDeck.SetDebuff(ScrollDebuff.Line);
        _endDeck.SetDebuffTurn(ScrollDebuff.Line, 0);

        transform.position = _startDeckObj.transform.position;
        _spriteRenderer.size = new Vector2(Vector2.Distance(_startDeckObj.transform.position, _endDeckObj.transform.position), _spriteRenderer.size.y);

        newPos = _endDeckObj.transform.position - _startDeckObj.transform.position;
        rotZ = Mathf.Atan2(newPos.y, newPos.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(0, 0, rotZ);
    }
    public virtual void DissolveAnim()
    {
        _isDissolve = true;
        // The collider is disabled first, which stops further contact while the dissolve animation
        // plays; OnEndDissolveAnim then destroys the object.
        _collider2D.enabled = false;
        _spriteRenderer.material = _dissolveMat;
        _animator.SetTrigger("Dissolve");
    }

    public void OnEndDissolveAnim()
    {
        Destroy(gameObject);
    }

    private void SetDescItemList()
    {
        _descList.Clear();

        _descList.Add(GameDataManager.instance.DescManager.GetFixedKeywords(eKeyword.Vine));
        GameDataManager.instance.DescManager.gameObject.SetActive(true);
        GameDataManager.instance.DescManager.OpenDescriptionPopup(_descHandler, transform, _descList);
    }
}
