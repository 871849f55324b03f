/*
 * Declares a StatusBase subtype whose only added method, Start, is empty.
 */
using UnityEngine;

public class DebuffPoison : StatusBase
{
    private void Start()
    {
       
    }
}
