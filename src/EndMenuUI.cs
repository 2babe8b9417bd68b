/*
 * Fills the end-of-run window with the coin balance, the distance traveled, and whichever is
 * larger of that distance and the stored score. It then starts a coroutine that captures the
 * current frame into the blur backdrop and shows two automatic screenshots taken from World.
 * OnLeaderboard opens the social leaderboard when the user is signed in, and otherwise starts
 * sign-in.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Soomla;
using Soomla.Store;

public class EndMenuUI : UIWindow
{
    [SerializeField] RawImage blurPlane;
    [SerializeField] RawImage pic1, pic2;
    [SerializeField] Text scoreText, coinsText,recordText;
    [SerializeField] Button leaderboardButton;

    public override void InitWindow(WindowArgs args = null)
    {
        gameObject.SetActive(true);
        // The "#0000" format pads the value to at least four digits, so a balance of 37 coins
        // shows as 0037.
        coinsText.text = GamePrefs.GetPlayerMoney().ToString("#0000");
        scoreText.text = PlayerController.playerController.TraveledDistance.ToString("#000");


        if (recordText != null)
        {
            // The stored score is only read here, never written. For example, a distance of 512
            // against a stored 480 shows 512.
            recordText.text = PlayerController.playerController.TraveledDistance > GamePrefs.GetScore() ? PlayerController.playerController.TraveledDistance.ToString("#000") : GamePrefs.GetScore().ToString("#000");
        }
        StartCoroutine(BlurPlaneSmoothAndInitWindow());

    }

    public void OnLeaderboard()
    {

        if(SocialWorld.IsUserAuthenticated())
        {
            SocialWorld.OpenGameCenter();
            
        }
        else
        {
            SocialWorld.Authenticate();
        }
      
            
    }

    IEnumerator BlurPlaneSmoothAndInitWindow()
    {
        World.world.UpdateScreenshotsArray();

        // The backdrop is hidden before the capture, so the previous blur image does not appear in
        // the new screenshot.
        blurPlane.enabled = false;

        Texture2D pic = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        // ReadPixels needs the frame fully rendered, and waiting for the end of the frame provides
        // that.
        yield return new WaitForEndOfFrame();

        pic.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        pic.Apply();
        blurPlane.texture = pic;
        blurPlane.enabled = true;

        // This expects GameAutoScreenShots to hold at least two textures after
        // UpdateScreenshotsArray has run.
        pic1.texture = World.world.GameAutoScreenShots[0];
        pic2.texture = World.world.GameAutoScreenShots[1];

        gameObject.SetActive(true);

    }

    public override void Close()
    {
        base.Close();
    }


}
