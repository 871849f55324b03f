/*
 * Deck debuff whose enabling does nothing beyond the base DeckDebuff.
 */
using UnityEngine;

public class FeatherSealDeckDebuff : DeckDebuff
{
    protected void OnEnable()
    {
        base.OnEnable();
    }
}
