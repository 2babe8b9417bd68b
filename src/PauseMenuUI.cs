/*
 * Pause window. When opened, it snapshots the screen into a blur backdrop using an end-of-frame
 * coroutine, and it hides that backdrop on close. It also toggles music and sound through their
 * static manager instances, logging a message when a manager is absent.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PauseMenuUI : UIWindow
{
    [SerializeField] RawImage blurPlane;
    Texture2D pic;

    public override void InitWindow(WindowArgs args = null)
    {
        base.InitWindow(args);
        StartCoroutine(CaptureBG());
    }

    IEnumerator CaptureBG()
    {
        // The backdrop is hidden first, so the old screenshot is not captured into the new one.
        blurPlane.enabled = false;

        // The last capture is released before a new one is made.
        if (pic != null) Destroy(pic);
        // The texture matches the full-screen rectangle read below and has no mipmaps, so Apply
        // uploads a single level.
        pic = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        // ReadPixels reads the current render target, so the capture must wait until the frame has
        // finished rendering.
        yield return new WaitForEndOfFrame();

        pic.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        pic.Apply();
        blurPlane.texture = pic;
        blurPlane.enabled = true;
    }

    public override void Close()
    {
        blurPlane.enabled = false;
        base.Close();

    }

    public void TurnMusic()
    {
        if (MusicController.musicController != null)
        {
            

            // Each call flips the current state, so two presses restore the original setting.
            if (MusicController.musicController.IsMusicEnabled())
            {
                MusicController.musicController.SwitchMusicActivity(false);
            }
            else
            {
                MusicController.musicController.SwitchMusicActivity(true);
            }
         

        }
        else
        {
            Debug.Log("No music controller was founded");
        }
    }

    public void TurnSound()
    {
        if (SoundsManager.soundsManager != null)
        {

            // Like TurnMusic, this is a flip: the new state is always the opposite of
            // IsSoundEnabled.
            if (SoundsManager.soundsManager.IsSoundEnabled)
            {
                SoundsManager.soundsManager.SetSoundActive(false);
            }
            else
            {
                SoundsManager.soundsManager.SetSoundActive(true);
            }
           

        }
        else
        {
            Debug.Log("No sounds manager was founded");
        }
    }
}
