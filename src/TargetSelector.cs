/*
 * Each selector declares its own static SelectTarget hiding the interface's, so callers must name
 * the class, as in RandomSelector.SelectTarget.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.Utilities;
using UnityEngine;

public interface ITargetSelector
{
    public static Entity SelectTarget(List<Enemy> alives)
    {
        return null;
    }
}

public class NoneTarget : ITargetSelector
{
    public static new Entity SelectTarget(List<Enemy> alives = null)
    {
        return null;
    }
}

public class RandomSelector : ITargetSelector 
{
    public static new Entity SelectTarget(List<Enemy> alives)
    {
        // Null or empty lists give null; Random.Range with integers excludes the upper bound, so
        // the index spans 0 to Count - 1.
        if (alives.IsNullOrEmpty()) 
            return null;
        
        return alives[Random.Range(0, alives.Count)]; 
    }  
}

public class FirstAliveSelector : ITargetSelector
{
    public static new Entity SelectTarget(List<Enemy> alives)
    {
        return alives.FirstOrDefault(); 
    }
}

public class LowestHpSelector : ITargetSelector
{
    public static new Entity SelectTarget(List<Enemy> alives)
    {
        // OrderBy is stable, so among equal lowest HP the earliest enemy in the list wins; an
        // empty list gives null.
        return alives.OrderBy(e => e.CurrentHp).FirstOrDefault(); }
}
