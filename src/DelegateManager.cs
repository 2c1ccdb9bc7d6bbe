/*
 * Acts as a static event hub: each game phase has a delegate type, a static event and a Raise
 * method, and components subscribe in OnEnable and unsubscribe in OnDisable. Raising runs the
 * current handlers synchronously, in subscription order. With no subscribers the event is null and
 * the Raise method does nothing. UIManager raises the countdown, GameplayPanel raises the camera
 * animation and game start, and GameManager and SoundManager react to game start, lap complete and
 * game over.
 */
using UnityEngine;

public class DelegateManager : MonoBehaviour
{
    public delegate void OnChangeUIBike(int bikeNumber);
    public delegate void OnLapStart();
    public delegate void OnLapComplete();
    public delegate void OnGameOver();
    public delegate void OnCheckPointReached(Transform checkPoint);
    public delegate void OnGameStart();
    public delegate void OnAnimateBikerCamera();
    public delegate void OnStartCountDown();
    public delegate void OnShareScreen(bool isSuccess);

    public static event OnChangeUIBike onChangeUIBike;
    public static event OnLapStart onLapStart;
    public static event OnLapComplete onLapComplete;
    public static event OnGameOver onGameOver;
    public static event OnCheckPointReached onCheckPointReached;
    public static event OnGameStart onGameStart;
    public static event OnAnimateBikerCamera onAnimateBikerCamera;
    public static event OnStartCountDown onStartCountDown;
	public static event OnShareScreen onShareScreen;

    public static void RaiseOnChangeUiBike(int bikeNumber)
    {
        if (onChangeUIBike != null)
            onChangeUIBike(bikeNumber);
    }

    public static void RaiseOnLapStart()
    {
        if (onLapStart != null)
            onLapStart();
    }

    public static void RaiseOnLapComplete()
    {
        if (onLapComplete != null)
            onLapComplete();
    }

    public static void RaiseOnGameOver()
    {
        if (onGameOver != null)
            onGameOver();
    }

    /// <summary>
    /// Passes the checkpoint Transform to CheckPointsManager, which records it once per lap.
    /// </summary>
    public static void RaiseOnCheckPointReached(Transform checkPoint)
    {
        if (onCheckPointReached != null)
            onCheckPointReached(checkPoint);
    }

    public static void RaiseOnGameStart()
    {
        if (onGameStart != null)
            onGameStart();
    }

    public static void RaiseOnAnimateBikerCamera()
    {
        if (onAnimateBikerCamera != null)
            onAnimateBikerCamera();
    }
    public static void RaiseOnStartCountDown()
    {
        if (onStartCountDown != null)
            onStartCountDown();
    }
    public static void RaiseOnShareScreen(bool isSuccess)
    {
        if (onShareScreen != null)
            onShareScreen(isSuccess);
    }
}
