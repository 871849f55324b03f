/*
 * Declares a StatusBase subtype whose Start and Update bodies are empty.
 */
using UnityEngine;

public class DebuffFainting : StatusBase
{
    private void Start()
    {
        
    }
    private void Update()
    {
        
    }
}
