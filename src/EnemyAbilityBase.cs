/*
 * Base component for an enemy's special ability. It holds the owning Enemy and BattleSystem, up to
 * two icon and description pairs for the UI, and flags that subclasses set. InitAbility must run
 * first: it stores the references, builds descriptions through OnLocalize, then calls the
 * SetAbility hook. While enabled, it re-runs OnLocalize on every I2 Localization language change,
 * so subclasses rebuild their text in UpdateDescriptionText. The other virtual methods are
 * pass-through defaults.
 */
using UnityEngine;

public class EnemyAbilityBase: MonoBehaviour
{
    public event System.Action OnDescriptionUpdated;

    protected Enemy _selfEnemy;
    protected BattleSystem _battleSystem;
    
    protected BuffIcon _Icon;
    protected DescInfo _descInfo;
    
    protected BuffIcon _IconSec;
    protected DescInfo _descInfoSec;

    // Prefixes of the localization keys of pattern names and pattern descriptions.
    protected const string _patternNameLoc = "PatternNameDesc/";
    protected const string _patternDescLoc = "PatternInfoDesc/";
    
    protected bool _isAlwaysFirstAbility;
    protected bool _isSelectPattern;
    public bool IsAlwaysFirstAbility => _isAlwaysFirstAbility;
    public bool IsSelectPattern => _isSelectPattern;
    public BuffIcon Icon => _Icon;
    public DescInfo DescInfo => _descInfo;
    public BuffIcon IconSec => _IconSec;
    public DescInfo DescInfoSec => _descInfoSec;
    
    /// <summary>
    /// Subscribing only while enabled keeps a disabled ability from rebuilding text on a language
    /// change.
    /// </summary>
    private void OnEnable()
    {
        I2.Loc.LocalizationManager.OnLocalizeEvent += OnLocalize;
    }

    private void OnDisable()
    {
        I2.Loc.LocalizationManager.OnLocalizeEvent -= OnLocalize;
    }
    
    public void InitAbility(Enemy enemy, BattleSystem bs)
    {
        _selfEnemy = enemy;
        _battleSystem = bs;
        // Runs after the references are stored, so a subclass's UpdateDescriptionText can already
        // read _selfEnemy and _battleSystem.
        OnLocalize();
        SetAbility();
    }
    
    public virtual void SetAbility()
    {
        
    }

    public virtual bool SetPatternAbility(bool hidePattern)
    {
        return true;
    }

    public virtual int SelectPatternIndex()
    {
        return 0;
    }

    public virtual void AbilityComputeState(UIEntityBuffItem item)
    {
        
    }

    public virtual int TakeDamageCompute(int damage)
    {
        return damage;
    }
    
    protected virtual void OnLocalize()
    {
        UpdateDescriptionText();

        // A localize event can arrive before InitAbility, when no enemy is set yet.
        if (_selfEnemy != null)
        {
            _selfEnemy.ComputeState();
        }
    }
    
    protected virtual void UpdateDescriptionText()
    {
        
    }

    public void InvokeDescriptionUpdate()
    {
        OnDescriptionUpdated?.Invoke();
    }

    public DescInfo GetDescInfo(int index)
    {
        // Any index other than 0 returns the secondary description, for example 1 or -1.
        return index == 0 ? _descInfo : _descInfoSec;
    }

    public void PlayEffect(GameObject effect, Transform trans, float waitTime= 0.5f)
    {
        // The effect is spawned from the pool with no rotation and despawned after waitTime
        // seconds.
        Lean.Pool.LeanPool.Despawn(
            Lean.Pool.LeanPool.Spawn(effect, trans.position, Quaternion.identity),
            waitTime);
    }
}
