/*
 * A StatusBase subclass whose Unity Start and Update methods are empty.
 */
using UnityEngine;

public class BuffForceCritical : StatusBase
{
    void Start()
    {
    }

    void Update()
    {
        
    }
}
