/*
 * Effect with no action of its own. Its description key is whatever string is serialized in
 * emptyDeckDescKey.
 */
using UnityEngine;

public class EmptyEffect : BaseDeckEffect
{
    [SerializeField]
    private string emptyDeckDescKey;
    [SerializeField]
    private string emptyKeywordKey;

    protected override string DeckDescKey => emptyDeckDescKey;

    void Reset()
    {
        DeckDescKey = emptyDeckDescKey;
    }
}
