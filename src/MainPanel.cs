/*
 * Runs the main menu. It shows the selected bike's texts, cycles the selection between two bikes
 * and broadcasts each change through DelegateManager. It opens the sign-in, registration,
 * leaderboard and help panels through UIManager, and starts play only for a logged-in user by
 * fading to the loader.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainPanel : MonoBehaviour {
    public CanvasGroup thisPanel;
    public Text bikeNameText,engineTypeText,cyclinderTypeText;

    /// <summary>
    /// Index of the shown bike, kept in the range 0 to 1 by the next and previous handlers.
    /// </summary>
    int currentSelectedBike=0;

	#region MONOBHEAVIOR METHODS
	void Awake ()
    {
	}

	// Use this for initialization
	void Start ()
    {
	}

	// Update is called once per frame
	void Update ()
    {
	}

	void FixedUpdate()
	{

	}

	void OnEnable()
	{

	}

	void OnDisable()
	{

	}
	#endregion

    public void SetBikeFeatures(string name,string engineType,string cylinderType)
    {
        bikeNameText.text = name;
        engineTypeText.text = engineType;
        cyclinderTypeText.text = cylinderType;
    }

    public void OnSignIn()
    {
        UIManager.Instance.signInPanel.gameObject.SetActive(true);
    }

    public void OnRegister()
    {
        UIManager.Instance.registrationPanel.gameObject.SetActive(true);
    }

    public void OnNextBikeClick()
    {
        currentSelectedBike++;
        currentSelectedBike = currentSelectedBike % 2;
        DelegateManager.RaiseOnChangeUiBike(currentSelectedBike);
    }

    /// <summary>
    /// Wraps 0 to 1 by first setting 2 and then decrementing; from 1 it simply goes to 0.
    /// </summary>
    public void OnPreviousBike()
    {
        if(currentSelectedBike==0)
        {
            currentSelectedBike = 2;
        }
        currentSelectedBike--;
        DelegateManager.RaiseOnChangeUiBike(currentSelectedBike);
    }

    /// <summary>
    /// The first play after install only shows help and records the HELPSHOW key. Later presses
    /// fade to the loader, passing its LoadGamePlay as the fade callback, and call
    /// InitializeStartPanel so the loader shows its start panel.
    /// </summary>
    public void OnPlayButtonClick()
    {
        if (GameManager.userData.loginStatus)
        {
            if (!PlayerPrefs.HasKey("HELPSHOW"))
            {
                OnHelp();
                PlayerPrefs.SetInt("HELPSHOW", 0);
            }
            else
            {
                UIManager.Instance.FadeFromTo(UIManager.Instance.loader.thisPanel, thisPanel, UIManager.Instance.loader.LoadGamePlay, false);
                UIManager.Instance.loader.InitializeStartPanel();
            }
        }
        else
        {
            UIManager.Instance.messagePopup.ShoPopupMessage("SIGNIN REQUIRED", "SIGNIN FIRST TO RACE TO REVFEST!", OnSignIn);
        }
    }

    public void OnLeaderBoardClick()
    {
        UIManager.Instance.leaderBoardPanel.gameObject.SetActive(true);
    }

    public void OnHelp()
    {
        UIManager.Instance.helpPanel.gameObject.SetActive(true);
    }
}
