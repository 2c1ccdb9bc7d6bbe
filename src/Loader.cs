/*
 * Switches scenes behind a loading panel. The public Load methods start WaitForLoad with a scene
 * index. When the asynchronous load finishes, WaitForLoad asks UIManager to fade from this panel
 * to the panel for the new scene. InitializeStartPanel and InitializeOverPanel choose which of the
 * two child panels the loader shows.
 */
using System.Collections;
using UnityEngine;

public class Loader : MonoBehaviour
{
    public CanvasGroup thisPanel;
    public GameObject startPanel;
    public GameObject endPanel;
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

    }

    void OnDisable()
    {

    }
    #endregion

    public void InitializeStartPanel()
    {
        startPanel.SetActive(true);
        endPanel.SetActive(false);
    }

    public void InitializeOverPanel()
    {
        startPanel.SetActive(false);
        endPanel.SetActive(true);
    }

    public void LoadGamePlay()
    {
        StartCoroutine(WaitForLoad(2, false));
    }
    public void LoadGameOver()
    {
        StartCoroutine(WaitForLoad(1, false));
    }
    public void LoadMainMenu()
    {
        StartCoroutine(WaitForLoad(1, true));
    }


    /// <summary>
    /// Scene 2 takes the gameplay path and waits an extra 2 seconds before fading. Any other scene
    /// fades to the game-over panel, or to the main panel when isMainMenu is true; LoadMainMenu
    /// passes (1, true), so after scene 1 loads the main panel fades in.
    /// </summary>
    IEnumerator WaitForLoad(int scene, bool isMainMenu)
    {
        AsyncOperation oper = Application.LoadLevelAsync(scene);
        yield return oper;
        if (scene == 2)
        {
            yield return new WaitForSeconds(2.0f);
            UIManager.Instance.FadeFromTo(UIManager.Instance.gameplayPanel.thisPanel, thisPanel, null, true);
        }
        else
        {
            if (!isMainMenu)
                UIManager.Instance.FadeFromTo(UIManager.Instance.gameOverPanel.thisPanel, thisPanel, null, false);
            else
                UIManager.Instance.FadeFromTo(UIManager.Instance.mainPanel.thisPanel, thisPanel, null, false);
        }


    }
}
