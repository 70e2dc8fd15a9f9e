using UnityEngine;
using Holoville.HOTween;

public class SymbolBGEffect : MonoBehaviour
{
	public void Display(float length, bool direction, string animation)
	{
		// Check whether string is null or empty
		if (string.IsNullOrEmpty(animation))
		{
			// A null or empty name leaves the object untouched.
			return;
		}

		// This value is time to fade in and out [SEC]
		float time = 0.2f;

		// Activate animation
		base.gameObject.SetActive(true);

		// Play animation
		this.Animation.Play(animation);
		
		// Get tk2dSprite
		tk2dSprite sprite = base.GetComponentInChildren<tk2dSprite>();
		
		// Get mirrowing information
		if (direction)
		{
			sprite.scale = new Vector3(1f, 1f, 1f);
		}
		else
		{
			// Negative Y scale flips the sprite vertically.
			sprite.scale = new Vector3(1f, -1f, 1f);
		}

		// Start fade in and then after animation length fade out
		sprite.color = new Color(1f, 1f, 1f, 0f);
		// A display still running is dropped first, so its fade-out callback cannot hide this one.
		if (this.Seq != null)
		{
			this.Seq.Kill();
		}
		this.Seq = new Sequence();
		this.Seq.Append(HOTween.To(sprite, time, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1f))));
		// Each fade takes 0.2 s, so the sequence spans length; length 1.0 holds 0.6 s.
		this.Seq.AppendInterval(length - time * 2f);
		this.Seq.Append(HOTween.To(sprite, time, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).OnComplete(delegate ()
		{
			base.gameObject.SetActive(false);
		})));
		this.Seq.Play();
	}

	public void CancelAnimation()
	{
		if (this.Seq != null)
		{
			// Killing drops the pending fade-out callback, so this 0.1 s fade hides the object
			// instead.
			this.Seq.Kill();
		}
		HOTween.To(this.Animation.GetComponent<tk2dSprite>(), 0.1f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).OnComplete(delegate ()
		{
			base.gameObject.SetActive(false);
		}));
	}

	public tk2dSpriteAnimator Animation;

	private Sequence Seq;
}
