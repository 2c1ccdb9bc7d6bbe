/*
 * Fades the gameplay music in when a race starts, and fades it out and stops it when a lap
 * completes or the game is over. It reacts to these shared events only while enabled.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    public AudioSource gamePlayMusic;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
    }
    void OnEnable()
    {
        DelegateManager.onGameStart += PlayGamePlaySound;
        DelegateManager.onGameOver += StopGamePlaySound;
        DelegateManager.onLapComplete += StopGamePlaySound;
    }
    void OnDisable()
    {
        DelegateManager.onGameStart -= PlayGamePlaySound;
        DelegateManager.onLapComplete -= StopGamePlaySound;
        DelegateManager.onGameOver -= StopGamePlaySound;
    }
    public void PlayGamePlaySound()
    {
        // Cancels any running fade-out first, so that fade's closing Stop cannot cut off the music
        // that is starting.
        StopAllCoroutines();
        gamePlayMusic.Play();
        StartCoroutine(ChangeSoundVolume(0, 1f, 1f, false));
    }
    public void StopGamePlaySound()
    {
        StartCoroutine(ChangeSoundVolume(1f, 0, 1f, true));
    }

    IEnumerator ChangeSoundVolume(float fromVolume, float toVolume, float time, bool isSoundStop)
    {
        float rate = 1f / time;
        float i = 0;
        while (i < 1f)
        {
            i += Time.deltaTime * rate;
            // The fade is linear over time seconds: at 60 fps and 1 s, the volume changes by about
            // 0.017 per frame.
            gamePlayMusic.volume = Mathf.Lerp(fromVolume, toVolume, i);
            yield return 0;
        }
        if (isSoundStop)
            gamePlayMusic.Stop();
        yield return 0;
    }
}
