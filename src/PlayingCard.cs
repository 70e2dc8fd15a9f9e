using System;
using UnityEngine;
using Holoville.HOTween;

public class PlayingCard : MonoBehaviour
{
    public tk2dSprite Sprite;
    public string FaceSprite;
    public string BackSprite;

    public bool FaceUp { get; private set; }

    /// <summary>
    /// Turns the card to the given side: it narrows to nothing over half the time, shows the
    /// other sprite, then widens back. When instant the side is shown at once.
    /// </summary>
    public void FlipTo(bool faceUp, Action onComplete, bool instant, float time)
    {
        if (instant)
        {
            this.Sprite.SetSprite(faceUp ? this.FaceSprite : this.BackSprite);
            this.FaceUp = faceUp;
            onComplete();
            return;
        }
        Sequence seq = new Sequence();
        seq.Append(HOTween.To(transform, time / 2f, new TweenParms().Prop("localScale", new Vector3(0f, 1f, 1f))));
        seq.AppendCallback(() => this.Sprite.SetSprite(faceUp ? this.FaceSprite : this.BackSprite));
        seq.Append(HOTween.To(transform, time / 2f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f))));
        seq.AppendCallback(() =>
        {
            this.FaceUp = faceUp;
            onComplete();
        });
        seq.Play();
    }
}
