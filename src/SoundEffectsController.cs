/*
 * Plays the victory theme or button-press sound on the matching Messenger events, at
 * VolumeController.volume. It remembers the last source played, so the callback versions can wait
 * that clip's length in real seconds before calling back.
 */
using UnityEngine;
using System.Collections;

public class SoundEffectsController : MonoBehaviour
{
    public AudioSource victoryTheme;
    public AudioSource uiButtonPressEffect;

    private AudioSource _currentSoundEffect;


    private void Start()
    {
        Messenger.AddListener(GameEvents.Victory, () => {
            playVictoryTheme();
        });
        Messenger.AddListener(GameEvents.UIButtonPress, () => {
            playButtonPressEffect();
        });
    }

    private void Update()
    {

    }

    public void playVictoryTheme()
    {
        victoryTheme.PlayOneShot(victoryTheme.clip, VolumeController.volume);
        _currentSoundEffect = victoryTheme;
    }

    public void playButtonPressEffect()
    {
        uiButtonPressEffect.PlayOneShot(uiButtonPressEffect.clip, VolumeController.volume);
        _currentSoundEffect = uiButtonPressEffect;
    }

    /// <summary>
    /// _currentSoundEffect starts null, so this throws if no effect has been played yet.
    /// </summary>
    public float getCurrentSoundEffectLength()
    {
        return _currentSoundEffect.clip.length;
    }

    /// <summary>
    /// Plays the effect, waits its clip length in real seconds, then invokes the callback.
    /// </summary>
    public IEnumerator playButtonPressEffect(System.Action callback)
    {
        playButtonPressEffect();
        yield return Timer.WaitForRealSeconds(getCurrentSoundEffectLength());
        callback();

        yield return null;
    }

    public IEnumerator playVictoryTheme(System.Action callback)
    {
        playVictoryTheme();
        yield return Timer.WaitForRealSeconds(getCurrentSoundEffectLength());
        callback();

        yield return null;
    }
}
