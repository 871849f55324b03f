/*
 * Consumes the deck being executed: removes it from the game data's decks and from the current
 * battle, plays the user's positive animation, then waits for the inherited delay.
 */
using System.Collections;
using UnityEngine;

public class RemoveFromDeckEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_ConsumeOnUse";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        DeckData currentDeck = SingletonPass<GameDataManager>.instance.CurrentlyExecutingDeck;
        SingletonPass<GameDataManager>.instance.RemoveDeck(currentDeck);
        user.BattleSystem.RemoveDeckInBattle(currentDeck);

        user.PlayPositiveAnim(null);
        yield return new WaitForSeconds(delay);
    }
}
