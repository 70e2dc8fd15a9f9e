using System.Collections;
using UnityEngine;

/// <summary>
/// The machine's background and music. GameLogic talks to it by message: the name of the screen
/// that is shown, and the sound settings.
/// </summary>
public class BGManager : MonoBehaviour
{
    public tk2dSprite Background;
    public AudioSource Music;

    private float duckEnd;
    private TransitionDialog transition;

    private void Start()
    {
        UpdateSounds();
    }

    private void Slot()
    {
        Background.SetSprite(UserManager.Instance.CurrentTheme + "_slot");
    }

    private void FreeSpin()
    {
        Background.SetSprite(UserManager.Instance.CurrentTheme + "_freespin");
    }

    private void Bonus()
    {
        Background.SetSprite(UserManager.Instance.CurrentTheme + "_bonus");
    }

    private void DoubleOrNothing()
    {
        Background.SetSprite(UserManager.Instance.CurrentTheme + "_double");
    }

    private void UpdateSounds()
    {
        Music.volume = UserManager.Instance.User.MuteMusic ? 0f : 1f;
    }

    /// <summary>
    /// Lowers the music for that long, under a sound that is played over it.
    /// </summary>
    private void DuckBGAudio(float time)
    {
        duckEnd = System.Math.Max(duckEnd, Time.time + time);
        StartCoroutine(Duck());
    }

    private IEnumerator Duck()
    {
        Music.volume = UserManager.Instance.User.MuteMusic ? 0f : 0.3f;
        while (Time.time < duckEnd)
        {
            yield return null;
        }
        UpdateSounds();
    }

    private void ShowBonusTransition(TransitionDialog dialog)
    {
        transition = dialog;
        dialog.gameObject.SetActive(true);
    }

    private void ShowFreeSpinTransition(TransitionDialog dialog)
    {
        ShowBonusTransition(dialog);
    }

    private void HideTransition()
    {
        if (transition != null)
        {
            transition.gameObject.SetActive(false);
        }
    }

    private void TriggerEffects(TriggerPoint trigger)
    {
        SlotsAudioManager.Instance.Play(Resources.Load("Audio/" + trigger) as AudioClip);
    }
}
