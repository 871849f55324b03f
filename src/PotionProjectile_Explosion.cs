/*
 * Two explosion kinds for potions: a circular one that briefly spawns a pooled collect trigger at
 * the potion, and a line one that fires two child projectiles in opposite directions. Both receive
 * the detonating potion through the base Boom.
 */
using DG.Tweening;
using Lean.Pool;
using System.Collections.Generic;
using UnityEngine;

public class CircleExplosion : PotionExplosionFactory
{
    [SerializeField] private CollectTrigger collectTrigger;

    public override void Boom(PotionProjectile potion)
    {
        base.Boom(potion);

        //원형 물약을 담당하는 CollectTrigger 활성화
        if (collectTrigger)
        {
            CollectTrigger trigger = LeanPool.Spawn(collectTrigger, potion.transform.position, Quaternion.identity);
            trigger.Setup(potion);
            trigger.transform.localScale = Vector3.one; //부모 활성화 상태에서 LeanPool 보급 시, 내부 계산으로 인해 스케일 업됨.
            // Returns the trigger to the pool after 1 second, so the circle's area lasts that
            // long.
            LeanPool.Despawn(trigger.gameObject, 1);
        }
    }
}

public class LineExplosion : PotionExplosionFactory
{
    [SerializeField] private PotionChildProjectile projectile;

    private float hrizontalSpeed = 30f;
    private float verticalSpeed = 8f;

    public override void Boom(PotionProjectile potion)
    {
        base.Boom(potion);
        // Circle or any other type is not a line potion and only logs a warning.
        switch (potionType)
        {
            case ePotionType.Horizontal:
                // Horizontal: angles 0 and -180 point right and left, at speed 30.
                ShootExplosion(0f, -180f, hrizontalSpeed);
                break;
            case ePotionType.Vertical:
                // Vertical: 90 and -90 point up and down, at the slower speed 8.
                ShootExplosion(90f, -90f, verticalSpeed);
                break;
            default:
                Debug.LogWarning("Unknown potion type for LineExplosion.");
                break;
        }
    }

    private void ShootExplosion(float angle1, float angle2, float speed)
    {
        List<PotionChildProjectile> list = new List<PotionChildProjectile>();

        // Each child takes its direction from this rotation; InitAndShoot then copies the potion's
        // state into it.
        list.Add(Object.Instantiate(projectile, potion.transform.position, Quaternion.Euler(0, 0, angle1)));
        list.Add(Object.Instantiate(projectile, potion.transform.position, Quaternion.Euler(0, 0, angle2)));

        for (int i = 0; i < list.Count; i++)
        {
            list[i].InitAndShoot(potion, speed);
        }
    }
}
