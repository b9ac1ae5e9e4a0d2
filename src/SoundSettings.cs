/*
 * Toggles the saved sound flag from a button whose Image sprite mirrors it. Turning sound off
 * stops both music tracks, and turning it on starts the track suited to the active scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SoundSettings : MonoBehaviour
{

    private Image musicBtnImage;
    public Sprite musicOnSprite, musicOffSprite;

    private void Start()
    {
        // Needs an Image on the same object; the sprite is set from the saved flag so the button
        // matches it on load.
        musicBtnImage = GetComponent<Image>();
        
        if (MyUtils.GetBool(MyConstants.KEY_SOUND))
        {
            musicBtnImage.sprite = musicOnSprite;
        }
        else if (!MyUtils.GetBool(MyConstants.KEY_SOUND))
        {
            musicBtnImage.sprite = musicOffSprite;
        }
    }

    public void MusicBtnClick()
    {
        SoundController._SC.ButtonTap();

        if (MyUtils.GetBool(MyConstants.KEY_SOUND))
        {
            musicBtnImage.sprite = musicOffSprite;
            SoundController._SC.StopBgMusic();
            SoundController._SC.StopMainMenuMusic();
            MyUtils.SetBool(MyConstants.KEY_SOUND, false);
        }
        else if (!MyUtils.GetBool(MyConstants.KEY_SOUND))
        {
            musicBtnImage.sprite = musicOnSprite;
            MyUtils.SetBool(MyConstants.KEY_SOUND, true);
            // The operateNow scene gets the main-menu track; every other scene gets the background
            // track.
            if (SceneManager.GetActiveScene().name == "operateNow")
            {
                SoundController._SC.PlayMainMenuMusic();
            }
            else
            {
                SoundController._SC.PlayBgMusic();
            }

        }
    }
}
