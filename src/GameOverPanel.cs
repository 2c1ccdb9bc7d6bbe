/*
 * Shows the result of a run and offers main menu, replay and share actions. GameManager fills the
 * three texts through SetStatisticData. The panel listens for the share result only while enabled
 * and answers it with a message popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GameOverPanel : MonoBehaviour
{
    public Text lapTimeText;
    public Text bestTimeText;
    public Text titleText;

    public GameObject fbShareButton;

    public CanvasGroup thisPanel;

    // Use this for initialization
    void Awake()
    {
        fbShareButton.SetActive(true);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void FixedUpdate()
    {


    }
    void OnEnable()
    {
        DelegateManager.onShareScreen += OnFBShareCallBack;
    }
    void OnDisable()
    {
        DelegateManager.onShareScreen -= OnFBShareCallBack;
    }

    public void SetStatisticData(float lapTime, float bestTime, bool isFinished)
    {
        // Zero means no time: a crash passes 0 for the lap, and a missing best reads as 0.
        // Otherwise 48.1 becomes "48.10" and then "48:10".
        if (lapTime == 0)
            lapTimeText.text = "NOT SET";
        else
            lapTimeText.text = lapTime.ToString("F2").Replace(".", ":");

        if (bestTime != 0)
            bestTimeText.text = bestTime.ToString("F2").Replace(".", ":");
        else
            bestTimeText.text = "NOT SET";
        if (isFinished)
            titleText.text = "LAP FINISHED";
        else
            titleText.text = "GAME OVER";
    }

    public void OnFBShareCallBack(bool success)
    {
        if (success)
            UIManager.Instance.messagePopup.ShoPopupMessage("POST SUCCESS", "SUCCESS ON FACEBOOK SCREEN SHARING.", null);
        else
            UIManager.Instance.messagePopup.ShoPopupMessage("POST FAILED", "PLEASE CHECK YOUR INTERNET CONNECTION AND TRY AGAIN.", null);
    }

        public void OnMainMenu()
        {
            UIManager.Instance.FadeFromTo(UIManager.Instance.mainPanel.thisPanel, thisPanel);
        }

        public void OnReplay()
        {
            // Replay needs a signed-in user; otherwise the popup's action opens sign-in through
            // the main panel.
            if (GameManager.userData.loginStatus)
            {
                // The loader fades in over this panel, and LoadGamePlay runs once the fade ends.
                UIManager.Instance.FadeFromTo(UIManager.Instance.loader.thisPanel, thisPanel, UIManager.Instance.loader.LoadGamePlay);
                UIManager.Instance.loader.InitializeStartPanel();
            }
            else
                UIManager.Instance.messagePopup.ShoPopupMessage("SIGNIN REQUIRED", "SIGNIN FIRST TO RACE TO SOLVEVO!", UIManager.Instance.mainPanel.OnSignIn);
        }

        public void OnFBShare()
        {
            FacebookManager.Instance.ShareScreenShot();
        }
}
