/*
 * Plays the game's effects and music through AudioSources assigned on this component. Each effect
 * method plays only while GameManager reports sound on, and bgMusic only while music is on. The
 * check is made at call time, so turning sound off does not stop a clip that is already playing.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public AudioSource bgMusic;
    public AudioSource bodyShot;
    public AudioSource headShot;
    public AudioSource buttonSound;
    public AudioSource coinCollectionSound;
    public AudioSource gameOverSound;
    public AudioSource popupSound;
    public AudioSource randomizerSound;
    public AudioSource revialSound;
    public AudioSource playerReload;
    public AudioSource playerShot;
    public AudioSource enemyReload;
    public AudioSource enemyShot;

    public AudioSource ballHittingBatAS;
    public AudioSource crowdAS;
    public AudioSource catchOutAS;
    public AudioSource wicketOutAS;
    public AudioSource sixAS;
    public AudioSource fourAS;

    public AudioSource matchWonAS;
    public AudioSource matchLostAS;
    public AudioSource tourWonAS;





    /// <summary>
    /// Set in Awake; the last SoundController to wake replaces any earlier one.
    /// </summary>
    public static SoundController _instance;

    private void Awake()
    {
        _instance = this;
    }

    private void Start()
    {
        // Mute is set before play. With music off, Play_bgMusic does not start the source at all,
        // so a later unmute through ToggleMusic stays silent until Play_bgMusic is called again.
        ToggleMusic();
        Play_bgMusic();
    }

    public void GamePlay()
    {
        // Swaps in the selected era's music; Play then starts the source from the beginning of the
        // new clip.
        bgMusic.clip = GameManager._instance.GetSelectedEra().eraBGMusic;
        Play_bgMusic();
    }

    /// <summary>
    /// Flips nothing: it copies the stored music setting onto bgMusic's mute, while
    /// AudioManager.ToggleMusic is what changes the setting.
    /// </summary>
    public void ToggleMusic()
    {
        bool result = GameManager.myAudioManager.IsMusic();
        if (result == false)
        {
            // Muting rather than stopping keeps the track's position, so unmuting resumes where it
            // left off.
            bgMusic.mute = true;
        }
        else
        {
            bgMusic.mute = false;
        }
    }

    public void Play_BallHittingBat()
    {
        if (GameManager._instance.IsSound())
        {
            // Play restarts this source if it is already playing, so quick repeats cut the
            // previous hit short.
            ballHittingBatAS.Play();
        }
    }

    public void Play_Crowd()
    {
        if (GameManager._instance.IsSound())
        {
            crowdAS.Play();
        }
    }

    public void Play_CatchOut()
    {
        if (GameManager._instance.IsSound())
        {
            catchOutAS.Play();
        }
    }
    public void Play_WicketOut()
    {
        if (GameManager._instance.IsSound())
        {
            wicketOutAS.Play();
        }
    }

    public void Play_Six()
    {
        if (GameManager._instance.IsSound())
        {
            sixAS.Play();
        }
    }

    public void Play_Four()
    {
        if (GameManager._instance.IsSound())
        {
            fourAS.Play();
        }
    }

    public void Play_MatchWon()
    {
        if (GameManager._instance.IsSound())
        {
            matchWonAS.Play();
        }
    }

    public void Play_MatchLost()
    {
        if (GameManager._instance.IsSound())
        {
            matchLostAS.Play();
        }
    }

    public void Play_TournamentWon()
    {
        if (GameManager._instance.IsSound())
        {
            tourWonAS.Play();
        }
    }

    public void Play_bgMusic()
    {
        if (GameManager._instance.IsMusic())
        {
            bgMusic.Play();
        }
    }

    public void Play_bodyShot()
    {
        if (GameManager._instance.IsSound())
        {
            bodyShot.Play();
        }

    }

    public void Play_headShot()
    {
        if (GameManager._instance.IsSound())
        {
            headShot.Play();
        }

    }

    public void Play_buttonSound()
    {
        if (GameManager._instance.IsSound())
        {
            buttonSound.Play();
        }

    }

    public void Play_coinCollectionSound()
    {
        if (GameManager._instance.IsSound())
        {
            coinCollectionSound.Play();
        }

    }

    public void Play_gameOverSound()
    {
        if (GameManager._instance.IsSound())
        {
            gameOverSound.Play();
        }

    }

    public void Play_popupSound()
    {
        if (GameManager._instance.IsSound())
        {
            popupSound.Play();
        }

    }

    public void Play_randomizerSound()
    {
        if (GameManager._instance.IsSound())
        {
            randomizerSound.Play();
        }

    }

    public void Stop_randomizerSound()
    {
        // The stop does not depend on the sound setting, so a clip that started before sound was
        // turned off stops too.
        randomizerSound.Stop();

    }

    public void Play_revialSound()
    {
        if (GameManager._instance.IsSound())
        {
            revialSound.Play();
        }

    }

    public void Play_playerReload(AudioClip newClip)
    {

        if (GameManager._instance.IsSound())
        {
            // Setting the clip and calling Play cuts off whatever this source was playing.
            playerReload.clip = newClip;
            playerReload.Play();
        }

    }

    public void Play_playerShot(AudioClip newClip)
    {

        if (GameManager._instance.IsSound())
        {
            playerReload.clip = newClip;
            playerReload.Play();
        }

    }

    public void Play_playerShot2(AudioClip newClip)
    {

        if (GameManager._instance.IsSound())
        {
            playerReload.clip = newClip;
            playerReload.Play();
        }

    }

    public void Play_playerShot3(AudioClip newClip)
    {

        if (GameManager._instance.IsSound())
        {
            playerReload.clip = newClip;
            playerReload.Play();
        }

    }

    public void Play_enemyReload(AudioClip newClip)
    {

        if (GameManager._instance.IsSound())
        {
            playerReload.clip = newClip;
            playerReload.Play();
        }

    }

    public void Play_enemyShot(AudioClip newClip)
    {

        if (GameManager._instance.IsSound())
        {
            playerReload.clip = newClip;
            playerReload.Play();
        }

    }

    public void Play_enemyShot2(AudioClip newClip)
    {

        if (GameManager._instance.IsSound())
        {
            playerReload.clip = newClip;
            playerReload.Play();
        }

    }

    public void Play_enemyShot3(AudioClip newClip)
    {

        if (GameManager._instance.IsSound())
        {
            playerReload.clip = newClip;
            playerReload.Play();
        }

    }
}
