/*
 * Holds the scene's panel references behind a static Instance set in Awake, and cross-fades one
 * panel in while another fades out. A fade activates the incoming panel and blends both
 * CanvasGroup alphas over 0.5 s through the two curves. It then runs the optional action, raises
 * the countdown event if asked, and finally deactivates the outgoing panel.
 */
using UnityEngine;
using System.Collections;

public class UIManager : MonoBehaviour
{

    public static UIManager Instance;
    public MainPanel mainPanel;
    public GameplayPanel gameplayPanel;
    public Popup messagePopup;
    public PausePanel pausePanel;
    public GameOverPanel gameOverPanel;
    public Loader loader;
    public LeaderboardPanel leaderBoardPanel;
    public WearHelmetPopup wearHelmetPopup;
    public HelpPanel helpPanel;
    public RegistrationPanel registrationPanel;
    public SignInPanel signInPanel;
    public AboutContestPanel aboutContestPanel;
    public WaitLoader waitLoaderPanel;

    public AnimationCurve inCurve;
    public AnimationCurve outCurve;

    void Awake()
    {

        Instance = this;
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
    }
    void OnDisable()
    {
    }

    public void FadeFromTo(CanvasGroup panelIn, CanvasGroup panelOut, System.Action midAction = null, bool isStartCountDown = false)
    {
        StartCoroutine(FadePanel(panelIn, panelOut, .5f, midAction, isStartCountDown));
    }

    IEnumerator FadePanel(CanvasGroup panelIn, CanvasGroup panelOut, float time,System.Action midAction = null, bool isStartCountDown = false)
    {
        float rate = 1f / time;
        float i = 0;

        panelIn.gameObject.SetActive(true);
        while (i < 1f)
        {
            i += Time.deltaTime * rate;

            panelIn.alpha = Mathf.Lerp(0, 1, inCurve.Evaluate(i));
            panelOut.alpha = Mathf.Lerp(1, 0, outCurve.Evaluate(i));
            yield return 0;
        }
        // The action and the countdown event run after the fade but before panelOut is
        // deactivated. The countdown reaches GameplayPanel only while that panel is enabled, since
        // it subscribes in OnEnable.
        if (midAction != null)
            midAction();
        if (isStartCountDown)
            DelegateManager.RaiseOnStartCountDown();
            
        // Deactivating last fires panelOut's OnDisable handlers only after everything above has
        // run.
        panelOut.gameObject.SetActive(false);

    }
}
