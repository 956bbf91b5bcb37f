/*
 * Per-screen settings applied on enable: whether the free coin panel, the nickname panel and the
 * main screen show, and which music plays. Music is tracked in static fields shared by every
 * screen. setMusic swaps in a track and remembers the one it replaced, and resetMusic switches
 * back to that track once.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenState : MonoBehaviour
{
    public bool freeCoin;

    public bool nickName;

    public bool mainScreen;

    public SoundFade music;
    private static SoundFade actualMusic;
    private static SoundFade prevMusic = null;

    void OnEnable()
    {
        if (freeCoin)
        {
            FreeCoinManager.show();
        }
        else
        {
            FreeCoinManager.hide();
        }

        if (nickName)
        {
            NickNameManager.instance.show();
        }
        else
        {
            NickNameManager.instance.hide();
        }
        if (mainScreen)
        {
            MenuManager.instance.showMainScreen();
        }
        else
        {
            MenuManager.instance.hideMainScreen();
        }

        // A screen with no music keeps the current track, and a screen whose music is already
        // playing does not restart it.
        if(actualMusic != music && music != null)
        {
            if(actualMusic != null)
                actualMusic.Stop();
            actualMusic = music;

            if (actualMusic != null)
                actualMusic.Play();
        }
    }

    public static void setMusic(SoundFade music)
    {
        if (actualMusic != null)
            actualMusic.Stop();

        // Each call overwrites prevMusic, so resetMusic returns only to the track that played
        // before the latest setMusic.
        prevMusic = actualMusic;
        actualMusic = music;

        if (actualMusic != null)
            actualMusic.Play();
    }

    public static void resetMusic()
    {
        if (prevMusic == null)
            return;

        if (actualMusic != null)
            actualMusic.Stop();
        actualMusic = prevMusic;

        if (actualMusic != null)
            actualMusic.Play();

        // Cleared so that a second resetMusic does nothing.
        prevMusic = null;
    }
}
