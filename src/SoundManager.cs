/*
 * Plays music and sound effects on three AudioSources that Awake adds to this GameObject: a
 * looping one for music, a non-looping one for effects, and a looping one for drinking. Every
 * effect method goes through PlayEffect, which skips a null clip and plays the clip once at
 * Controller's SFX volume. Music and the drink sound go through PlayLoop instead, which restarts
 * its source with the new clip. The sources exist only after Awake, so no play or stop method may
 * run before it.
 */
using UnityEngine;

/// <summary>
/// Plays the game's music and sound effects at the volumes kept in Controller.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public AudioClip gameBackgroundClip;
    public AudioClip battleStartClip;
    public AudioClip bossClip;
    public AudioClip buttonClickClip;
    public AudioClip cubPlayClip;
    public AudioClip drinkClip;
    public AudioClip gameOverClip;
    public AudioClip gameWonClip;
    public AudioClip healthRechargeClip;
    public AudioClip levelUpClip;
    public AudioClip lowEnergyClip;
    public AudioClip magicPurchaseClip;
    public AudioClip multiplayerWonClip;
    public AudioClip multiplayerLostClip;
    public AudioClip mushroomClip;
    public AudioClip newItemPurchaseClip;
    public AudioClip touchQuestionMarkClip;
    public AudioClip wizardClip;

    /// <summary>
    /// Private, so only this class sets their clips and volumes; effects share one source, while
    /// music and drinking each have their own, which can be stopped alone.
    /// </summary>
    AudioSource musicSource;
    AudioSource effectsSource;
    AudioSource drinkSource;

    void Awake()
    {
        // Music and drinking get looping sources and effects a non-looping one; the order of the
        // three calls does not matter.
        musicSource = AddSource(true);
        effectsSource = AddSource(false);
        drinkSource = AddSource(true);
    }

    AudioSource AddSource(bool loop)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        // Added sources stay silent until a clip is set and Play is called.
        source.playOnAwake = false;
        source.loop = loop;
        return source;
    }

    /// <summary>
    /// Starts the looping source over with the clip at that volume.
    /// </summary>
    void PlayLoop(AudioSource source, AudioClip clip, float volume)
    {
        // Stopping first means a second call restarts the clip from its beginning; the volume is
        // read only here, so a later change to Controller's value is heard only on the next call.
        source.Stop();
        source.clip = clip;
        source.volume = volume;
        source.Play();
    }

    void PlayEffect(AudioClip clip)
    {
        // A null clip plays nothing, for example when PlayCallSound finds no clip in Resources.
        if (clip != null)
        {
            // PlayOneShot lets several effects overlap on this one source without replacing its
            // clip, and the SFX value scales the source's volume.
            effectsSource.PlayOneShot(clip, Controller.GetSFXValue());
        }
    }

    #region Music

    public void PlayGameBackgroundSound()
    {
        PlayLoop(musicSource, gameBackgroundClip, Controller.GetMusicValue());
    }

    public void StopBackgroundMusic()
    {
        musicSource.Stop();
    }

    #endregion

    #region Effects

    public void PlayBattleStartSound()
    {
        PlayEffect(battleStartClip);
    }

    public void PlayBossSound()
    {
        PlayEffect(bossClip);
    }

    public void PlayButtonClickSound()
    {
        PlayEffect(buttonClickClip);
    }

    public void PlayCubPlaySound()
    {
        PlayEffect(cubPlayClip);
    }

    public void PlayGameOverSound()
    {
        PlayEffect(gameOverClip);
    }

    public void PlayGameWonSound()
    {
        PlayEffect(gameWonClip);
    }

    public void PlayHealthRechargeSound()
    {
        PlayEffect(healthRechargeClip);
    }

    public void PlayLevelUpSound()
    {
        PlayEffect(levelUpClip);
    }

    public void PlayLowEnergySound()
    {
        PlayEffect(lowEnergyClip);
    }

    public void PlayMagicPurchaseSound()
    {
        PlayEffect(magicPurchaseClip);
    }

    public void PlayMultiplayerGameOverSound(bool won)
    {
        // True picks the won clip and false the lost one.
        PlayEffect(won ? multiplayerWonClip : multiplayerLostClip);
    }

    public void PlayMushroomSound()
    {
        PlayEffect(mushroomClip);
    }

    public void PlayNewItemPurchaseSound()
    {
        PlayEffect(newItemPurchaseClip);
    }

    public void PlayTaskSound(AudioClip clip)
    {
        PlayEffect(clip);
    }

    public void PlayTouchQuestionMarkSound()
    {
        PlayEffect(touchQuestionMarkClip);
    }

    public void PlayWizardSound()
    {
        PlayEffect(wizardClip);
    }

    /// <summary>
    /// The call sound chosen in the character editor.
    /// </summary>
    public void PlayCallSound()
    {
        // With call sound index 2 this loads "Sounds/Call/Player-Call-Sound_2" from a Resources
        // folder on every call; if there is no such clip, the load gives null and nothing plays.
        PlayEffect(Resources.Load<AudioClip>("Sounds/Call/Player-Call-Sound_" + Controller.GetCallSoundIndex()));
    }

    /// <summary>
    /// Drinking loops until StopDrinkSound.
    /// </summary>
    public void PlayDrinkSound()
    {
        // The drink loop uses the SFX volume but its own source, so StopDrinkSound ends it without
        // cutting off effects that are playing.
        PlayLoop(drinkSource, drinkClip, Controller.GetSFXValue());
    }

    public void StopDrinkSound()
    {
        drinkSource.Stop();
    }

    #endregion
}
