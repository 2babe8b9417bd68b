/*
 * Leaderboard window that refreshes every time it is enabled. When the local user is
 * authenticated, it requests scores for SocialWorld.scoreLeaderboardID and fills each text slot
 * with a rank and formatted value, or only a rank number when there is no score for that slot. An
 * exception thrown while making the request shows its message in messageField.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class UILeaderBoard : UIWindow {

    [SerializeField] Text[] highestScores;
    [SerializeField] Text messageField;

    IScore[] scores;

    void OnEnable()
    {
        UpdateScores();
    }

    public override void InitWindow(WindowArgs args)
    {

        base.InitWindow(args);
    }

    public void UpdateScores()
    {
        if (Social.localUser.authenticated)
        {

            try
            {
                // The callback runs when the scores arrive, and its scores parameter is not the
                // scores field.
                Social.LoadScores(SocialWorld.scoreLeaderboardID, scores =>
                {
                    for (int c = 0; c < highestScores.Length; c++)
                    {
                        // For example, with three slots and two scores the slots read "1 : 120",
                        // "2 : 95" and "3.".
                        if(c<scores.Length)

                        highestScores[c].text = (c + 1) + " : " +scores[c].formattedValue;

                        else
                            highestScores[c].text = (c + 1) + ".";

                    }
                });
                // The message is cleared right after the request is made, before the callback
                // fills the slots.
                ShowMessage("",false);
            }
            catch (System.Exception ex)
            {
                Debug.Log("UNITY/SOCIAL" + ex);
                ShowMessage(ex.Message,true);
            }                              
            
        }
        else
            ShowMessage("",false);
    }




    /// <summary>
    /// It returns show, so a caller can use the call as a condition.
    /// </summary>
    public bool ShowMessage(string message, bool show)
    {
        messageField.enabled = show;
        messageField.text = message;
        return show;
    }
}
