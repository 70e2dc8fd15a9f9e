using Engine;
using UnityEngine;

/// <summary>
/// The pachinko bonus round: each ball falls through the pegs into a bucket that pays its prize
/// times the ball's multiplier (picked before the round, and back to 1 once it has paid); when
/// every ball has landed, the player goes back to the screen the bonus came from.
/// </summary>
public class PachinkoBonusView : ScreenBehavior
{
    public PachinkoBall[] Balls;
    public tk2dTextMesh PrizeText;

    private int ballsLeft;
    private double prize;

    public void Reset()
    {
        ballsLeft = Balls.Length;
        prize = 0;
        foreach (PachinkoBall ball in Balls)
        {
            ball.View = this;
            ball.gameObject.SetActive(true);
        }
    }

    public void PegHit(PachinkoBall ball, PachinkoPeg peg)
    {
        PachinkoHitSound sound = peg.GetComponent<PachinkoHitSound>();
        if (sound != null)
        {
            sound.Hit(true);
        }
    }

    public void BucketHit(PachinkoBall ball, PachinkoBucketArea bucket)
    {
        double won = bucket.Prize * ball.Multiplier;
        User user = UserManager.Instance.User;
        user.GetResource("Credits").Count += won;
        user.Stats.TrackInflow("Bonus", won);
        prize += won;
        ball.Expire();
        ball.FireText("+" + won);
        ball.setMultiplier(1);
        ball.gameObject.SetActive(false);
        PrizeText.text = "Bonus prize: " + prize;
        PrizeText.Commit();
        GameLogic game = GameStateMachine.Instance.Game;
        game.UI.UpdateCredits(user.Credits, false);
        if (--ballsLeft == 0)
        {
            user.GetResource("Bonus").Count -= 1;
            // The free-spin screen waits only for a bonus that landed during its spins.
            bool fromFreeSpins = game.FreeSpinSlot.GetStateMachine().CurrentState is WaitGameState;
            game.Transition(fromFreeSpins ? TransitionTarget.FreeSpinSlot : TransitionTarget.MainSlot, TransitionType.FlashWhite, null);
        }
    }
}

public class PachinkoPeg : MonoBehaviour
{
}

/// <summary>
/// A bucket at the bottom of the board and the credits it pays.
/// </summary>
public class PachinkoBucketArea : MonoBehaviour
{
    public double Prize;
}

public class PachinkoHitSound : MonoBehaviour
{
    /// <summary>
    /// A peg's ping, or the thud of anything else.
    /// </summary>
    public void Hit(bool peg)
    {
        SlotsAudioManager.Instance.Play(Resources.Load(peg ? "Audio/PachinkoPeg" : "Audio/PachinkoHit") as AudioClip);
    }
}
