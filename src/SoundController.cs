/*
 * Plays the short effects on one shared source with PlayOneShot, so overlapping taps sound
 * together instead of cutting each other off. Two music sources are started and stopped
 * separately, and other scripts reach all of it through _SC.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {

    public static SoundController _SC;

    [Header("Sources")]
    public AudioSource effects;
    public AudioSource bgMusic;
    public AudioSource mainMenuMusic;

    [Header("Clips")]
    public AudioClip buttonTap;
    public AudioClip closeTap;
    public AudioClip tabTap;
    public AudioClip okTap;
    public AudioClip cashScore;
    public AudioClip claimReward;
    public AudioClip unassignStaff;

    void Awake()
    {
        _SC = this;
    }

    void Start()
    {
        // KEY_SOUND must be stored as 1; a key never set reads false, so background music stays
        // off until the preference is turned on.
        if (MyUtils.GetBool(MyConstants.KEY_SOUND))
        {
            PlayBgMusic();
        }
    }

    public void ButtonTap() { effects.PlayOneShot(buttonTap); }

    public void CloseTap() { effects.PlayOneShot(closeTap); }

    public void PlayTabTap() { effects.PlayOneShot(tabTap); }

    public void OkTap() { effects.PlayOneShot(okTap); }

    public void CashScore() { effects.PlayOneShot(cashScore); }

    public void PlayClaimReward() { effects.PlayOneShot(claimReward); }

    public void UnassignStaff() { effects.PlayOneShot(unassignStaff); }

    public void PlayBgMusic() { bgMusic.Play(); }

    public void StopBgMusic() { bgMusic.Stop(); }

    public void PlayMainMenuMusic() { mainMenuMusic.Play(); }

    public void StopMainMenuMusic() { mainMenuMusic.Stop(); }
}
