/*
 * Inspector-edited list of scroll assets; DropList hands out the list itself, not a copy.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DropTable", menuName = "Scriptable Objects/DropTable")]
public class DropTable : ScriptableObject
{
    [SerializeField] private List<ScrollSO> _dropList = new List<ScrollSO>();
    public List<ScrollSO> DropList => _dropList;
}
