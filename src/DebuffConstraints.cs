/*
 * Declares a StatusBase subtype whose Start and Update bodies are empty.
 */
using UnityEngine;

public class DebuffConstraints : StatusBase
{
    private void Start()
    {
        
    }
    private void Update()
    {
        
    }
}
