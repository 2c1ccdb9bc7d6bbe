/*
 * Loads the global leaderboard from a web endpoint, fills the grid with one row per entry, and
 * uploads the player's stored high score. OnEnable fetches scores and subscribes to the Facebook
 * user-details event, and that event starts PostUserScore, which fetches the board again after a
 * successful upload. Both requests restart WaitThred, a 15-second watchdog that stops both
 * coroutines by name if isLoadRunning is still set. The two requests share isLoadRunning, the wait
 * loader and the message popup.
 */
using UnityEngine;
using System.Collections;
using Facebook.MiniJSON;
using System.Collections.Generic;

public class LeaderboardManager : MonoBehaviour
{
    public GameObject       leaderboardFieldPrefeb;
    public Transform        grid;
    public GameObject       syncButton;
    private bool            isLoadRunning;
    public static   LeaderboardManager Instance;
    public int              Score = 100;
    
    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        if (syncButton != null)
            syncButton.SetActive(true);
        FacebookManager.onFacebookUserAllDetailsAquired += OnFacebookUserAllDetailsAquired;

        GetScore();
    }

    void    OnDisable()
    {
        FacebookManager.onFacebookUserAllDetailsAquired -= OnFacebookUserAllDetailsAquired;
    }

    void OnFacebookUserAllDetailsAquired(bool state)
    {
        if (state)
        {
        
            StartCoroutine("PostUserScore");
        }

    }

    

    void GetScore()
    {
        StartCoroutine("GetGlobalScore");
    }

    void InitilizeLeaderboardObject(Dictionary<string, object> scoreData, long counter)
    {
        // Assigning transform.parent keeps the world scale, so localScale is reset to one
        // afterwards so the row takes the grid's scale.
        var obj = Instantiate(leaderboardFieldPrefeb);
        obj.transform.parent = grid;
        obj.transform.localScale = Vector3.one ;
        var data = obj.GetComponent<LeaderboardUserData>();
        // Fails if the entry lacks user_name or score, and counter is the 1-based rank shown on
        // the row.
        data.SetData(scoreData["user_id"].ToString(),scoreData["user_name"].ToString(),scoreData["score"].ToString(), counter);
    }

    IEnumerator                 PostUserScore()
    {
        // A value of 0, which is also the default, means no lap time has been stored.
        float score = PlayerPrefs.GetFloat(GameManager.HIGHSCORETEXT, 0);
        // Stopping before starting keeps only one watchdog timer running per request.
        StopCoroutine("WaitThred");
        StartCoroutine("WaitThred");
        isLoadRunning = true;
        if (score != 0)
        {
            string uId = GameManager.userData.userId;
            WWWForm form = new WWWForm();
            form.AddField("user_id", uId);
            // Invariant culture keeps a dot as the decimal separator, for example 83.5 rather than
            // 83,5.
            form.AddField("score", score.ToString(System.Globalization.CultureInfo.InvariantCulture));
            WWW www = new WWW("https://www.racegame.example/revfest-score.php", form);
            UIManager.Instance.waitLoaderPanel.ShowWaitLoader();
            yield return www;
            UIManager.Instance.waitLoaderPanel.HideWaitLoader();
            if (www != null && www.error == null)
            {
                Debug.Log(www.text);
                var dict = Json.Deserialize(www.text) as Dictionary<string, object>;
                // The status is compared as the string "True", so a JSON boolean true would not
                // match.
                if(dict != null && dict.ContainsKey("status") && dict["status"].Equals("True"))
                {
                    //SuccessFully uploaded
                    if (syncButton != null)
                        syncButton.SetActive(false);
                    UIManager.Instance.messagePopup.ShoPopupMessage("SUCCESS", "SCORE SUCCESSFULLY SYNCHRONIZE WITH SERVER.");
                    // Waits for the refreshed board. GetGlobalScore clears isLoadRunning itself,
                    // and this method clears it again afterwards.
                    yield return StartCoroutine("GetGlobalScore");
                }
                else
                    if (dict == null)
                {
                    UIManager.Instance.messagePopup.ShoPopupMessage("SYNC FAILED!", "SOMETHING WRONG. PLEASE TRY AFTER SOMETIME.");
                }
                else
                {
                    // Shows the server's own message and assumes the response contains a message
                    // key.
                    UIManager.Instance.messagePopup.ShoPopupMessage("SYNC FAILED!", dict["message"].ToString());
                }
            }
            else
            {
                UIManager.Instance.messagePopup.ShoPopupMessage("SYNC FAILED!", "PLEASE TRY AGAIN AFTER SOMETIME.");
            }
        }
        else
        {
            UIManager.Instance.messagePopup.ShoPopupMessage("SYNC FAILED!", "LAP TIME HAS NOT BEEN SET. COMPLETE THE LAP TO SYNC YOUR SCORE.");
        }
        isLoadRunning = false;
    }

    IEnumerator                 GetGlobalScore()
    {
        isLoadRunning = true;
        StopCoroutine("WaitThred");
        StartCoroutine("WaitThred");
        WWW www = new WWW("https://www.racegame.example/leaderboard-revfest.php");
        UIManager.Instance.waitLoaderPanel.ShowWaitLoader();
        yield return www;
        UIManager.Instance.waitLoaderPanel.HideWaitLoader();
        
        if (www != null && www.error == null)
        {
            var dict = Json.Deserialize(www.text) as Dictionary<string, object>;
            
            if(dict != null && dict.ContainsKey("status") && dict["status"].Equals("True"))
            {
                // Old rows are removed before new ones are added; Unity completes Destroy at the
                // end of the frame.
                foreach (Transform child in grid.transform)
                {
                    print("Remove child");
                    Destroy(child.gameObject);
                }

                //Sucess
                string data = www.text;
                // Takes everything from the first '[' in the response onward, places it after a
                // "scores" key and parses it again, which assumes that bracket starts the score
                // array.
                string d1 = "{\"scores\" : " + data.Substring(data.IndexOf('[')) + "}";
                var newData = Json.Deserialize(d1) as Dictionary<string, object>;
                
                Debug.Log("d1 : " + d1);
                var l = newData["scores"] as List<object>;
                long counter = 0;
                foreach (var item in l)
                {
                    var scoreData = item as Dictionary<string, object>;
                    // Entries without user_id are skipped and do not advance the counter, so the
                    // ranks stay consecutive.
                    if (scoreData.ContainsKey("user_id"))
                    {
                        counter++;
                        InitilizeLeaderboardObject(scoreData, counter);
                    }
                }

            }
            else if(dict == null)
            {
                UIManager.Instance.messagePopup.ShoPopupMessage("OPERATION FAILED!", "No records found..");
            }
            else
            {
                UIManager.Instance.messagePopup.ShoPopupMessage("OPERATION FAILED!", dict["message"].ToString());
            }
        }
        else
        {
            UIManager.Instance.messagePopup.ShoPopupMessage("OPERATION FAILED!", "PLEASE TRY AGAIN AFTER SOMETIME.");
        }
        isLoadRunning = false;
    }

    IEnumerator                 WaitThred()
    {
        // The timeout is measured from when the request started this coroutine.
        yield return new WaitForSeconds(15);
        if(isLoadRunning)
        {
            // Time out for operation
            StopCoroutine("PostUserScore");
            StopCoroutine("GetGlobalScore");
            UIManager.Instance.waitLoaderPanel.HideWaitLoader();
            UIManager.Instance.messagePopup.ShoPopupMessage("OPERATION FAILED!", "PLEASE TRY AGAIN AFTER SOMETIME.");         

        }
    }

    public void OnSyncScore()
    {
        if (PlayerPrefs.GetFloat(GameManager.HIGHSCORETEXT,0) != 0)
            StartCoroutine("PostUserScore");
        else
        {
            UIManager.Instance.messagePopup.ShoPopupMessage("LAP NOT COMPLETE","PLEASE COMPLETE THE LAP TO SET YOUR SCORE.");
            // The sync button is hidden when there is no score to send.
            syncButton.SetActive(false);
        }
    }
}
