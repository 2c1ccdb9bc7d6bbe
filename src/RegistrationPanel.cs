/*
 * Collects registration details in an animated popup and posts them to a sign-up endpoint.
 * OnSubmit checks IsValidInfo, then starts SubmitInfo by name; SubmitInfo starts a 15-second
 * WaitThred watchdog and shows the wait loader during the request. On a True status it saves the
 * returned user id to PlayerPrefs and GameManager.userData and marks the user logged in. The
 * gender handlers write the chosen value into genderTextTitle, the text that both validation and
 * the form read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;
using UnityEngine.UI;

public class RegistrationPanel : MonoBehaviour
{
    public Transform targetAnimationTransform;
    public CanvasGroup thisPanel;
    public Text genderTextTitle;
    public InputField name, email, mobile, wantedCity, address, city, state;
    public GameObject genderSelectionPanel;


    public float animationTime;
    public AnimationCurve inCurve;
    public AnimationCurve outCurve;
    public AnimationCurve alphaCurve;

    /// <summary>
    /// Last gender picked in the combo box; the submitted form and userData use genderTextTitle's
    /// text instead.
    /// </summary>
    internal Gender currentSelectedGender;

    /// <summary>
    /// True from the start of SubmitInfo until it finishes; WaitThred reads it to decide whether
    /// the request has outlasted 15 seconds.
    /// </summary>
    bool isLoadRunning = false;
    #region MONOBHEAVIOR METHODS
    void Awake()
    {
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
        StartCoroutine(AnimatePanel(0.8f, 1.0f, 0.0f, 1.0f, inCurve));
    }

    void OnDisable()
    {

    }
    #endregion

    public void ClosePopup()
    {
        StartCoroutine(AnimatePanel(1.0f, 0.6f, 1.0f, 0.0f, outCurve));
    }

    bool IsValidInfo()
    {
        if (name.text != string.Empty && (email.text.Contains("@") && email.text.Contains(".")) && mobile.text != string.Empty && wantedCity.text != string.Empty && address.text != string.Empty && city.text != string.Empty && state.text != string.Empty && genderTextTitle.text!=string.Empty)
            return true;
        else
            return false;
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
    IEnumerator SubmitInfo()
    {
        isLoadRunning = true;
        // Stopping and restarting the watchdog by name resets the 15-second window on each submit.
        // The string form is needed because StopCoroutine by name only stops coroutines started by
        // name.
        StopCoroutine("WaitThred");
        StartCoroutine("WaitThred");
        WWWForm form = new WWWForm();
        form.AddField("name", name.text);
        form.AddField("email_id", email.text);
        form.AddField("gender", genderTextTitle.text);
        form.AddField("mobile_no", mobile.text);
        form.AddField("address", address.text);
        form.AddField("city", city.text);
        form.AddField("state", state.text);
        form.AddField("citytoplay", wantedCity.text);
        form.AddField("fbid", string.Empty);
        WWW www = new WWW("https://www.race-event.example/signup.php", form);
        UIManager.Instance.waitLoaderPanel.ShowWaitLoader();
        yield return www;
        UIManager.Instance.waitLoaderPanel.HideWaitLoader();
        if (www != null && www.error == null)
        {
            // Status is compared with the strings True and False, so a boolean status value falls
            // into the generic failure branch.
            Dictionary<string, object> dict = Json.Deserialize(www.text) as Dictionary<string, object>;
            if (dict != null && dict.ContainsKey("status") && dict["status"].Equals("True"))
            {
                PlayerPrefs.SetString("HONDAREVFEST-USERID", dict["user_id"].ToString());
                GameManager.userData.userId = dict["user_id"].ToString();
                GameManager.userData.emailId = email.text;
                GameManager.userData.gender = genderTextTitle.text.Equals("MALE") ? Gender.Male : Gender.Female;
                GameManager.userData.mobile = mobile.text;
                GameManager.userData.city = city.text;
                GameManager.userData.cityToplay = wantedCity.text;
                GameManager.userData.loginStatus = true;
                // The high-score key is a constant plus today's UTC short date plus the user id,
                // so it changes per user and per day.
                GameManager.HIGHSCORETEXT = GameManager.HIGHSCORETEXTCONST + DateTime.UtcNow.ToShortDateString() + GameManager.userData.userId;
                UIManager.Instance.messagePopup.ShoPopupMessage("SUCCESS!", "REGISTRATION SUCCESSFULL. YOU ARE REGISTERED NOW.");
                // The success message stays on screen while this panel fades out.
                ClosePopup();
            }
            else if (dict != null && dict.ContainsKey("status") && dict["status"].Equals("False"))
            {
                UIManager.Instance.messagePopup.ShoPopupMessage("REGISTRATION FAILED!", dict["message"].ToString().ToUpper());
            }
            else
            {
                UIManager.Instance.messagePopup.ShoPopupMessage("REGISTRATION FAILED!", "PLEASE TRY AGAIN.");
            }
        }
        else
            UIManager.Instance.messagePopup.ShoPopupMessage("REGISTRATION FAILED!", "PLEASE TRY AGAIN.");

        isLoadRunning = false;
    }

    IEnumerator WaitThred()
    {
        yield return new WaitForSeconds(15.0f);
        if (isLoadRunning)
        {
            // Stopping SubmitInfo by name works because OnSubmit started it by name; the pending
            // request's result is then never handled.
            StopCoroutine("SubmitInfo");
            UIManager.Instance.waitLoaderPanel.HideWaitLoader();
            UIManager.Instance.messagePopup.ShoPopupMessage("OPERATION FAILED!", "PLEASE TRY AGAIN AFTER SOMETIME.");
        }
    }
    #endregion

    public void OpenGenderSelection()
    {
        genderSelectionPanel.SetActive(true);
    }

    public void MaleSelected()
    {
        currentSelectedGender = Gender.Male;
        // Gender.Male becomes MALE, the value SubmitInfo compares against when filling
        // userData.gender.
        genderTextTitle.text = currentSelectedGender.ToString().ToUpper();
        CloseComboBoxes();
    }

    public void FemaleSelected()
    {
        currentSelectedGender = Gender.Female;
        genderTextTitle.text = currentSelectedGender.ToString().ToUpper();
        CloseComboBoxes();
    }

    public void CloseComboBoxes()
    {
        genderSelectionPanel.SetActive(false);
    }

    public void OnSubmit()
    {
        if (IsValidInfo())
        {
            StartCoroutine("SubmitInfo");
        }
        else
            UIManager.Instance.messagePopup.ShoPopupMessage("INVALID DETAILS", "PLEASE FILL UP THE FORM AND TRY AGAIN TO REGISTER.");
    }
}
