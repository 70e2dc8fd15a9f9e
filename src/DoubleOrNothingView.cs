using System.Collections;
using Engine;
using UnityEngine;

/// <summary>
/// Double or nothing: the dealer's card and the player's cards are dealt face down; the player
/// picks one, and a card higher than the dealer's doubles the last win, a lower one loses it.
/// </summary>
public class DoubleOrNothingView : ScreenBehavior
{
    public PlayingCard DealerCard;
    public PlayingCard[] Cards;
    public tk2dTextMesh ResultText;

    private int[] ranks;
    private bool picked;

    private void Awake()
    {
        for (int i = 0; i < Cards.Length; i++)
        {
            int card = i;
            Cards[i].GetComponent<tk2dUIItem>().OnClick += () => Pick(card);
        }
    }

    /// <summary>
    /// Deals new cards face down.
    /// </summary>
    public void Reset()
    {
        picked = false;
        ranks = new int[Cards.Length + 1];
        for (int i = 0; i <= Cards.Length; i++)
        {
            PlayingCard card = i == 0 ? DealerCard : Cards[i - 1];
            ranks[i] = SlotMachine.Random.Next(2, 15);
            card.FaceSprite = "card_" + ranks[i];
            card.FlipTo(false, () => { }, true, 0f);
        }
        ResultText.text = "Pick a card";
        ResultText.Commit();
    }

    private void Pick(int card)
    {
        if (picked)
        {
            return;
        }
        picked = true;
        DealerCard.FlipTo(true, () => { }, false, 0.5f);
        Cards[card].FlipTo(true, () => Settle(ranks[card + 1] - ranks[0]), false, 0.5f);
    }

    /// <summary>
    /// Pays the difference of the cards: the win again when higher, the win back when lower, and
    /// nothing on a tie; then back to the main slot.
    /// </summary>
    private void Settle(int difference)
    {
        GameLogic game = GameStateMachine.Instance.Game;
        Spin spin = ((SlotsStateMachine)game.MainSlot.GetStateMachine()).LastSpin;
        double win = spin.AllWinnings().SumResource("Credits");
        double change = difference > 0 ? win : difference < 0 ? -win : 0;
        spin.CreditMultiplier = difference > 0 ? 2 : difference < 0 ? 0 : 1;
        User user = UserManager.Instance.User;
        user.GetResource("Credits").Count += change;
        if (change > 0)
        {
            user.Stats.TrackInflow("DoubleOrNothing", change);
        }
        else if (change < 0)
        {
            user.Stats.TrackOutflow("DoubleOrNothing", win);
        }
        ResultText.text = difference > 0 ? "Doubled! +" + win : difference < 0 ? "Lost " + win : "A tie: the win stays";
        ResultText.Commit();
        game.UI.UpdateCredits(user.Credits, false);
        StartCoroutine(Return());
    }

    private IEnumerator Return()
    {
        yield return new WaitForSeconds(1.5f);
        GameStateMachine.Instance.Game.Transition(TransitionTarget.MainSlot, TransitionType.FlashWhiteFast, null);
    }
}

/// <summary>
/// The groups of the double-or-nothing experiment ("DON").
/// </summary>
public static class DoubleOrNothingExperimentType
{
    public const int NoButton = 1;
}
