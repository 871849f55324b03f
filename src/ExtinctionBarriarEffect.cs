/*
 * Behaves as ShieldEffect and only supplies its own description key.
 */
using UnityEngine;

public class ExtinctionBarriarEffect : ShieldEffect
{
    protected override string DeckDescKey => "Deck_ShieldExtinctionBarriar";
}
