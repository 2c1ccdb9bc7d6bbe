/*
 * Drives the Facebook SDK to initialise, log in, read the user's id and name, and post a
 * screenshot. The login chain runs InitialiseFacebook, then OnInitComplete, then either
 * GetUserDetails directly when already logged in, or Login and OnLoginComplete first. OnUserDetail
 * stores id and name and raises onFacebookUserAllDetailsAquired. Login failures are reported
 * through onFacebookLogin, and the share result goes out through DelegateManager. Instance is set
 * in Awake, so the most recently awakened manager wins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook;

public class FacebookManager : MonoBehaviour
{
    public static  FacebookManager      Instance;
    /// <summary>
    /// Passed as-is to FB.Login as the requested permission scope.
    /// </summary>
    public string                       facebookLoginPermission = "user_about_me";
    public string                       name;
    public string                       id;
    internal bool                       isFBInitialised = false;
    public delegate void OnFacebookLogin(bool state);
    public delegate void OnFacebookUserAllDetailsAquired(bool state);

    /// <summary>
    /// Static, so listeners can subscribe without holding a reference to the instance.
    /// </summary>
    public static event OnFacebookLogin onFacebookLogin;
    public static event OnFacebookUserAllDetailsAquired onFacebookUserAllDetailsAquired;


    void FireUserAllDetailAquiredEvent(bool state)
    {
        if (onFacebookUserAllDetailsAquired != null)
            onFacebookUserAllDetailsAquired(state);
    }
    public void InitFB()
    {
        FB.Init(OnInitFBComplete);
    }

    public void OnInitFBComplete()
    {

    }

    public void InitialiseFacebook()
    {
      
        FB.Init(OnInitComplete);
    }

    public void Login()
    {

        // Does nothing when already logged in, so no login callback or event follows in that case.
        if (!FB.IsLoggedIn)
            FB.Login(facebookLoginPermission, OnLoginComplete);
    }

    
  
    void Awake()
    {
        Instance = this;    
        // Awake also stops the device screen from dimming or sleeping.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;    
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void FireOnFacebookLoginEnvent(bool state)
    {
        if (onFacebookLogin != null)
            onFacebookLogin(state);
    }

    private bool CheckFBResult(FBResult result)
    {
        // Success means only that Error is null; Text is not checked here.
        if (result.Error != null) return false;
        return true;
    }

    void OnInitComplete()
    {
        isFBInitialised = true;
        if(FB.IsLoggedIn)
        {
            FireOnFacebookLoginEnvent(true);
            GetUserDetails();
        }
        else
        {
            Login();
        }


    }
    void GetUserDetails()
    {
        // Graph API request limited to the id and name fields.
        FB.API("me?fields=id,name", Facebook.HttpMethod.GET, OnUserDetail);
    }

    void OnUserDetail(FBResult result)
    {
        if (CheckFBResult(result))
        {
            var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;

            // Both keys are required; if either is missing, no event fires and listeners keep
            // waiting.
            if(dict.ContainsKey("id") && dict.ContainsKey("name"))
            {
                id = dict["id"].ToString();
                name = dict["name"].ToString();
                FireUserAllDetailAquiredEvent(true);
            }
                 
        }
        else
        {
            
        }

    }

    void OnLoginComplete(FBResult result)
    {
        if (CheckFBResult(result))
        {
            var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
            // When the response carries a token expiry but the user is not logged in, neither
            // event is raised.
            if (dict != null && !FB.IsLoggedIn && dict.ContainsKey("access_token_expires_at"))
            {

            }
            else
            if (FB.IsLoggedIn)
            {
                GetUserDetails();
            }
            else
            {
                FireOnFacebookLoginEnvent(false);
            }
        }
        else
        {
            FireOnFacebookLoginEnvent(false);
        }

    }

    public void ShareScreenShot()
    {
        if(FB.IsLoggedIn)
            StartCoroutine("TakeScreenshot");
        else
        {
            // When not logged in, this only starts initialisation and login; the screenshot is not
            // taken on this call.
            InitialiseFacebook();
        }
    }

    IEnumerator TakeScreenshot()
    {        
        // wait until the frame has finished rendering.
        yield return new WaitForEndOfFrame();

        // source resolution
        int width = Screen.width;
        int height = Screen.height;

        // texture for reading from the frame buffer
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Copies the finished frame into the texture, and Apply must run before encoding. The
        // texture is destroyed right after, since only the PNG bytes are kept.
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);     
        tex.Apply();
        byte[] screenshot = tex.EncodeToPNG();
        Destroy(tex);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddBinaryData("image", screenshot, "InteractiveConsole.png");
        // The stored high score is formatted to two decimals inside the post text.
        wwwForm.AddField("message", "New high score! Hey check out my new high score " + PlayerPrefs.GetFloat(GameManager.HIGHSCORETEXT, 1.2f).ToString("F2") + " in RaceToRevFest game.");
        FB.API("me/photos", Facebook.HttpMethod.POST, ScreenShotShare, wwwForm);
    }

    public void ScreenShotShare(FBResult result)
    {
        if (result.Error == null)
            DelegateManager.RaiseOnShareScreen(true);
        else
            DelegateManager.RaiseOnShareScreen(false);
    }

}
