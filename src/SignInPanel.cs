/*
 * Signs a user in by email in an animated popup. OnSubmit starts SubmitEmailIdForSignIn by name,
 * which posts the email to a login endpoint with a 15-second WaitThred watchdog while the wait
 * loader is shown. A True status fills GameManager.userData from the response, stores the user id
 * in PlayerPrefs and builds the daily high-score key. Every other outcome shows a failure message
 * and clears loginStatus, and OnSignUpClick swaps this popup for the registration panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;
using UnityEngine.UI;

public class SignInPanel : MonoBehaviour
{
    public Transform targetAnimationTransform;
    public CanvasGroup thisPanel;
    public GameObject signUpButton;


    public float animationTime;
    public AnimationCurve inCurve;
    public AnimationCurve outCurve;
    public AnimationCurve alphaCurve;

    public InputField emailInput;

    /// <summary>
    /// isCoroutineStart blocks a second submit while a request is in flight, and isLoadRunning
    /// tells the watchdog the request is still pending. Both are cleared when the request ends or
    /// times out.
    /// </summary>
    bool isCoroutineStart = false,isLoadRunning = false;
    #region MONOBHEAVIOR METHODS
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        signUpButton.SetActive(true);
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
        // Each opening starts with an empty email field.
        emailInput.text = string.Empty;
        StartCoroutine(AnimatePanel(0.8f, 1.0f, 0.0f, 1.0f, inCurve));
    }

    void OnDisable()
    {

    }
    #endregion

    public void OnSignUpClick()
    {
        UIManager.Instance.registrationPanel.gameObject.SetActive(true);
        ClosePopup();
    }

    public void ClosePopup()
    {
        StartCoroutine(AnimatePanel(1.0f, 0.6f, 1.0f, 0.0f, outCurve));
    }

    IEnumerator AnimatePanel(float from, float to, float fromAlpha, float toAplha, AnimationCurve curve)
    {
        float rate = 1.0f / animationTime;
        float i = 0.0f;
        Vector3 fromScale = Vector3.one * from;
        Vector3 toScale = Vector3.one * to;
        Vector3 diff = toScale - fromScale;
        while (i < 1.0f)
        {
            i += rate * Time.deltaTime;
            targetAnimationTransform.localScale = fromScale + (diff * (curve.Evaluate(i)));
            thisPanel.alpha = Mathf.Lerp(fromAlpha, toAplha, alphaCurve.Evaluate(i));
            yield return 0;
        }
        targetAnimationTransform.localScale = Vector3.one * to;
        thisPanel.alpha = toAplha;
        if (toAplha == 0.0f)
        {
            gameObject.SetActive(false);
        }
    }

    #region REST API METHODS
    IEnumerator SubmitEmailIdForSignIn()
    {
        isCoroutineStart = true;
        isLoadRunning = true;
        // Restarting the watchdog by name resets its 15-second window for this attempt.
        StopCoroutine("WaitThred");
        StartCoroutine("WaitThred");
        WWWForm form = new WWWForm();
        form.AddField("email_id", emailInput.text);
        WWW www = new WWW("https://www.race-event.example/login.php", form);
        UIManager.Instance.waitLoaderPanel.ShowWaitLoader();
        yield return www;
        UIManager.Instance.waitLoaderPanel.HideWaitLoader();
        if (www != null && www.error == null)
        {
            Dictionary<string, object> dict = Json.Deserialize(www.text) as Dictionary<string, object>;
            // Success needs the status value to equal the string True. The user_id, name, gender,
            // city, citytoplay and mobile keys are then read straight from the response.
            if (dict != null && dict.ContainsKey("status") && dict["status"].Equals("True"))
            {
                GameManager.userData.userId = dict["user_id"].ToString();
                GameManager.userData.emailId = emailInput.text;
                GameManager.userData.loginStatus = true;
                GameManager.userData.userName = dict["name"].ToString();
                // Any gender other than MALE, including an empty one, is stored as Female.
                GameManager.userData.gender = dict["gender"].ToString().Equals("MALE") ? Gender.Male : Gender.Female;
                GameManager.userData.city = dict["city"].ToString();
                GameManager.userData.cityToplay = dict["citytoplay"].ToString();
                GameManager.userData.mobile = dict["mobile"].ToString();
                PlayerPrefs.SetString("HONDAREVFEST-USERID", GameManager.userData.userId);
                GameManager.HIGHSCORETEXT = GameManager.HIGHSCORETEXTCONST + DateTime.UtcNow.ToShortDateString() + GameManager.userData.userId;
                UIManager.Instance.messagePopup.ShoPopupMessage("LOGGED IN!", "LOG IN SUCCESSFULL");
                ClosePopup();
            }
            else if (dict != null && dict.ContainsKey("status") && dict["status"].Equals("False"))
            {
                UIManager.Instance.messagePopup.ShoPopupMessage("LOGIN FAILED!", dict["message"].ToString().ToUpper());
                GameManager.userData.loginStatus = false;
            }
            else
            {
                // A body that is not a JSON object, or has no recognised status, is reported as a
                // connection problem.
                UIManager.Instance.messagePopup.ShoPopupMessage("LOGIN FAILED!", "PLEASE CHECK YOUR INTERNET CONNECTION.");
                GameManager.userData.loginStatus = false;
            }
        }
        else
        {
            UIManager.Instance.messagePopup.ShoPopupMessage("LOGIN FAILED!", "PLEASE TRY AGAIN.");
            GameManager.userData.loginStatus = false;
        }
        isLoadRunning = false;
        isCoroutineStart = false;
    }

    IEnumerator WaitThred()
    {
        yield return new WaitForSeconds(15.0f);
        if (isLoadRunning)
        {
            // Unlike the registration watchdog, this one also clears both flags, so the user can
            // submit again.
            StopCoroutine("SubmitEmailIdForSignIn");
            isLoadRunning = false;
            isCoroutineStart = false;
            UIManager.Instance.waitLoaderPanel.HideWaitLoader();
            UIManager.Instance.messagePopup.ShoPopupMessage("OPERATION FAILED!", "PLEASE TRY AGAIN AFTER SOMETIME.");
        }
    }
    #endregion

    public void OnSubmit()
    {
        if (emailInput.text != string.Empty)
        {
            // Taps while a request is pending are ignored rather than starting a second request.
            if (!isCoroutineStart)
                StartCoroutine("SubmitEmailIdForSignIn");
        }
        else
            UIManager.Instance.messagePopup.ShoPopupMessage("INVALID EMAIL ID", "PLEASE ENTER A VALID EMAIL ID.");
    }
}
