using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

/// <summary>
/// 스크롤의 특성이나, 적에 대한 이펙트를 책임집니다. ex) 카운터, 적 버프()
/// </summary>
public class BaseScrollEffect : MonoBehaviour
{
    /// <summary>
    /// Default hooks do nothing, so subclasses override only the events they care about.
    /// </summary>
    public virtual void OnCollected(Player player)
    {
        // 기본적으로 아무 일도 하지 않음
    }

    public virtual void OnHitByProjectile(BaseProjectile projectile)
    {

    }

    public virtual void OnAffectProjectile(BaseProjectile projectile)
    {

    }
}
