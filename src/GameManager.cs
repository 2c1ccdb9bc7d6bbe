/*
 * Times the lap and turns the end of a run into a result. Game start stamps the start time, and
 * Update keeps the static lapTime current while running. Lap complete or game over stops the
 * clock, compares the time with a best kept in PlayerPrefs and hands both to the game over panel.
 * The best-time key is rebuilt on each finish or crash from the prefix constant, the UTC date as
 * short text and the user id. The loader then fades in over gameplay, after 1.5 s for a finished
 * lap or at once for a crash.
 */
using UnityEngine;
using System.Collections;
using System;


public class GameManager : MonoBehaviour
{
    public const string HIGHSCORETEXTCONST = "LORNEREN-SOLVEVO-HIGHSCORE";
    public static string HIGHSCORETEXT = string.Empty;

    public static int currentSelectedBike;
    public static UserInfo userData;

    public static GameManager Instance;

    public static bool isGameRunning;
    public static float lapTime;

    float lapStartTime;

    // Use this for initialization
    void Start()
    {
        userData = new UserInfo();
        FacebookManager.Instance.InitFB();
    }

    // Update is called once per frame
    void Update()
    {
        if (isGameRunning)
            lapTime = Time.time - lapStartTime;
    }

    void OnEnable()
    {
        DelegateManager.onLapComplete += OnLapComplete;
        DelegateManager.onGameStart += OnGameStart;
        DelegateManager.onGameOver += OnGameOver;
    }
    void OnDisable()
    {
        DelegateManager.onLapComplete -= OnLapComplete;
        DelegateManager.onGameStart -= OnGameStart;
        DelegateManager.onGameOver -= OnGameOver;
    }

    void OnGameStart()
    {
        lapStartTime = Time.time;
        isGameRunning = true;
    }

    void OnLapComplete()
    {
        isGameRunning = false;
        HIGHSCORETEXT = HIGHSCORETEXTCONST + DateTime.UtcNow.ToShortDateString() + userData.userId;
        // Example: a stored 52.30 and a lap of 48.10 make bestTimeCheck 52.30, which is greater,
        // so 48.10 is saved and shown as both lap and best. With no stored key, the lap is saved
        // and shown as its own best.
        float bestTimeCheck = lapTime;
        //check best time
        if (PlayerPrefs.HasKey(HIGHSCORETEXT))
            bestTimeCheck = PlayerPrefs.GetFloat(HIGHSCORETEXT);
        else
            PlayerPrefs.SetFloat(HIGHSCORETEXT, lapTime);
        if (bestTimeCheck > lapTime)
        {
            PlayerPrefs.SetFloat(HIGHSCORETEXT, lapTime);
            UIManager.Instance.gameOverPanel.SetStatisticData(lapTime, lapTime, true);
        }
        else
            UIManager.Instance.gameOverPanel.SetStatisticData(lapTime, bestTimeCheck, true);

        StartCoroutine(WaitAndInvoke(1.5f, LapCompleteAction));
    }

    void OnGameOver()
    {
        isGameRunning = false;
        HIGHSCORETEXT = HIGHSCORETEXTCONST + DateTime.UtcNow.ToShortDateString() + userData.userId;
        // Defaults to 0 when no best exists yet, which the game over panel shows as NOT SET.
        float bestTimeCheck = PlayerPrefs.GetFloat(HIGHSCORETEXT, 0f);
        UIManager.Instance.gameOverPanel.SetStatisticData(0, bestTimeCheck, false);
        GameoverAction();
    }

    void GameoverAction()
    {
        UIManager.Instance.FadeFromTo(UIManager.Instance.loader.thisPanel, UIManager.Instance.gameplayPanel.thisPanel, UIManager.Instance.loader.LoadGameOver);
        UIManager.Instance.loader.InitializeOverPanel();
        Invoke("ShowGameOverPopup", 1f);
    }
    void ShowGameOverPopup()
    {
        UIManager.Instance.messagePopup.ShoPopupMessage("OOPS YOU CRASHED!", "Lap not completed. To submit the score please complete the Lap.", null);
    }
    void LapCompleteAction()
    {
        UIManager.Instance.FadeFromTo(UIManager.Instance.loader.thisPanel, UIManager.Instance.gameplayPanel.thisPanel, UIManager.Instance.loader.LoadGameOver);
        UIManager.Instance.loader.InitializeOverPanel();
    }

    IEnumerator WaitAndInvoke(float time, System.Action axn)
    {
        yield return new WaitForSeconds(time);
        axn();
    }
    IEnumerator FetchDateTime()
    {
        yield return new WaitForSeconds(1800);
    }
}


public class UserInfo
{
    public string userId;
    public string emailId;
    public bool loginStatus;
    public string userName;
    public Gender gender;
    public string cityToplay;
    public string city;
    public string mobile;
}
