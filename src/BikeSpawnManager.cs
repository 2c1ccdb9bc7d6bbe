/*
 * Activates the bike chosen in GameManager, points the follow camera at it, and keeps the minimap
 * marker and minimap camera turned to that bike's heading every frame. It also decides each frame
 * whether the rider is going the wrong way. CheckForWrongWay finds the nearest checkpoint, then
 * CheckForPrevTrck or CheckForNextTrck compares the bike's forward vector with the track segment
 * around that checkpoint and sets isWrongWay. The UI indicator is shown or stopped only when
 * isWrongWay differs from isIndicatorOn, so each call happens once per change and not every frame.
 * A DelegateManager event triggers the startup camera animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class BikeSpawnManager : MonoBehaviour 
{    

    public  MotorCamera viewCam;    
    /// <summary>
    /// Indexed by bike number from GameManager, and Start assumes the selected number is a valid
    /// index here.
    /// </summary>
    public  List<BikeSpawnerProperties>     allBikeProperties;

    public Transform    mapLocatorImage;
    public Transform    mapViewCamera;    

    /// <summary>
    /// Cached in Start and used by Update and the wrong-way check, while AnimateStartupCamera reads
    /// GameManager.currentSelectedBike again when it runs.
    /// </summary>
    private int         currSelectedBike;

    /// <summary>
    /// This starting value holds only until the first check, which resets the search limit to 1000.
    /// </summary>
    private float       minDistance = 500;    
    private float       currDistance;
    private float       prevDistance;
    /// <summary>
    /// Kept between frames, so if no checkpoint lies within 1000 units, the previous frame's index
    /// is used again.
    /// </summary>
    private int         minIndex;
    private int         prevIndex;
    private float       dotValue = 1;

    private Transform   currentBike;

    private bool        isWrongWay;
    /// <summary>
    /// Mirrors whether the wrong-way indicator is currently shown, so that show and stop calls fire
    /// only on a change.
    /// </summary>
    private bool        isIndicatorOn;

    void Start () 
    {
        currSelectedBike = GameManager.currentSelectedBike;
        // Only the selected bike is switched on here, and this method never deactivates the
        // others.
        allBikeProperties[currSelectedBike].bikeObject.SetActive(true); 
        viewCam.carScript = allBikeProperties[currSelectedBike].bikeObject.GetComponent<MotorControl>();
        viewCam.target = allBikeProperties[currSelectedBike].cameraFollowTransform;
        viewCam.player = allBikeProperties[currSelectedBike].playerTarget;
        currentBike = allBikeProperties[currSelectedBike].bikeObject.transform;
        
        
        
    }

    void OnEnable()
    {
        // Subscribed in OnEnable and removed in OnDisable, so a disabled manager never reacts to
        // the event.
        DelegateManager.onAnimateBikerCamera += AnimateStartupCamera;
    }

    void OnDisable()
    {
        DelegateManager.onAnimateBikerCamera -= AnimateStartupCamera;
    }

    void AnimateStartupCamera()
    {
        allBikeProperties[GameManager.currentSelectedBike].animateCamera.SetTrigger("StartupCam");
    }

    void Update()
    {
        mapLocatorImage.position = allBikeProperties[currSelectedBike].cameraFollowTransform.position;
        // A pitch of 90 lays the marker flat, facing down, and only its yaw follows the bike.
        mapLocatorImage.eulerAngles = new Vector3(90, allBikeProperties[currSelectedBike].cameraFollowTransform.eulerAngles.y, 0);
        // LerpAngle takes the short way across 0/360: easing from 350 toward 10 turns 20 degrees,
        // not 340. With the factor deltaTime*5, each frame covers about 5*deltaTime of the
        // remaining gap.
        mapViewCamera.eulerAngles = new Vector3(90, Mathf.LerpAngle(mapViewCamera.eulerAngles.y, allBikeProperties[currSelectedBike].cameraFollowTransform.eulerAngles.y, Time.deltaTime * 5), 0);
        CheckForWrongWay();
    }

    public void CheckForWrongWay()
    {
        if (GameManager.isGameRunning)
        {
            
            // Upper bound for the nearest-checkpoint search, and at least one checkpoint must
            // exist for the indexing below.
            minDistance = 1000;
            for (int i = 0; i < CheckPointsManager.listOfCheckPoints.Count; i++)
            {
                currDistance = Vector3.Distance(currentBike.position, CheckPointsManager.listOfCheckPoints[i].position);
                if (currDistance < minDistance)
                {

                    minDistance = currDistance;
                    minIndex = i;
                }

            }


            // Vector from bike to nearest checkpoint, dotted with forward. A positive result means
            // the checkpoint lies ahead, so the segment arriving at it is tested. Otherwise it
            // lies behind, and the segment leaving it is tested.
            dotValue = Vector3.Dot(CheckPointsManager.listOfCheckPoints[minIndex].position - currentBike.position, currentBike.forward);
            if (dotValue > 0)
            {                                
                CheckForPrevTrck();
            }
            else
            {
                CheckForNextTrck();
            }

            if(isWrongWay && !isIndicatorOn)
            {
                UIManager.Instance.gameplayPanel.ShowWrongWayIndicator();
                isIndicatorOn = true;
            }
            else if(!isWrongWay && isIndicatorOn)
            {
                UIManager.Instance.gameplayPanel.StopWrongWayIndicator();
                isIndicatorOn = false;
            }

        }
    }

    public void CheckForPrevTrck()
    {
        
        // At index 0 the last checkpoint serves as the predecessor, which treats the checkpoints
        // as a closed loop.
        if (minIndex != 0)
            dotValue = Vector3.Dot(CheckPointsManager.listOfCheckPoints[minIndex].position - CheckPointsManager.listOfCheckPoints[minIndex - 1].position, currentBike.forward);
        else
            dotValue = Vector3.Dot(CheckPointsManager.listOfCheckPoints[minIndex].position - CheckPointsManager.listOfCheckPoints[CheckPointsManager.listOfCheckPoints.Count - 1].position, currentBike.forward);
        
        // The segment vector is not normalised, so the dot product scales with segment length. For
        // a 10-unit segment with the bike heading 100 degrees away, 10*cos(100) is about -1.7,
        // which is below -0.2, so this counts as wrong way.
        if(dotValue < -0.2f)
        {
            isWrongWay = true;
        }
        else
        {
            isWrongWay = false;
        }
    }

    public void CheckForNextTrck()
    {
        // The last checkpoint wraps to index 0 as its successor.
        if (minIndex < CheckPointsManager.listOfCheckPoints.Count - 1)
            dotValue = Vector3.Dot(CheckPointsManager.listOfCheckPoints[minIndex + 1].position - CheckPointsManager.listOfCheckPoints[minIndex].position, currentBike.forward);
        else
            dotValue = Vector3.Dot(CheckPointsManager.listOfCheckPoints[0].position - CheckPointsManager.listOfCheckPoints[minIndex].position, currentBike.forward);
        
        if (dotValue < -0.2f)
        {
            isWrongWay = true;
        }
        else
        {
            isWrongWay = false;
        }
    }
}

[System.Serializable]
public class BikeSpawnerProperties
{
    public GameObject           bikeObject;
    public Transform            cameraFollowTransform;
    public Transform            playerTarget;
    public Animator             animateCamera;
}
