/*
 * Bike-selection camera. OnChangeUIBike, raised by DelegateManager and called once from Awake with
 * bike 0, stores the choice in GameManager and restarts ChangeBikeViewThred. Over transitionTime
 * seconds that coroutine turns the movement pivot to face the chosen bike and eases the rotation
 * pivot back to identity, and at the halfway point it sends the bike's name and specs to the main
 * panel. The static isChangeAnimationGoing stays true during a transition, and ShowcaseCamera
 * reads it to pause orbiting.
 */
using UnityEngine;
using System.Collections;

public class UIBikeCamera : MonoBehaviour
{
    /// <summary>
    /// Static, so shared by every instance and readable without a reference; only the end of the
    /// coroutine clears it.
    /// </summary>
    public static bool isChangeAnimationGoing = false;
    [Header("Bike References")]
    public System.Collections.Generic.List<Transform> allBikes;
    /// <summary>
    /// Indexed by the same bike number as allBikes.
    /// </summary>
    public System.Collections.Generic.List<BikeFeatures> bikeFeatures;

    [Header("Camera Transformation References")]
    public Transform cameraMovementTransform;
    public Transform cameraRotationTransform;
    public Transform cameraTransform;

    [Header("Animation properties")]
    public float rotationDamp360Cam;
    public float transitionTime;

    [Header("Camera Animation Curves")]
    public AnimationCurve rotationCurve; 
    public AnimationCurve movementCurve;
    private Vector3 initAccel; 
    
    

    void OnEnable()
    {
        DelegateManager.onChangeUIBike += OnChangeUIBike;
    }

    void OnDisable()
    {
        DelegateManager.onChangeUIBike -= OnChangeUIBike;
    }

    void Awake()
    {
        OnChangeUIBike(0);
    }


	void	Update ()
    {
        
	}

	
	void	LateUpdate ()
    {
	}

    void    OnChangeUIBike(int bikeNumber)
    {
        // Stopping by name first keeps only one transition running, and the new one clears the
        // flag when it ends.
        StopCoroutine("ChangeBikeViewThred");
        StartCoroutine("ChangeBikeViewThred", allBikes[bikeNumber]);
        // Set after the coroutine starts; the coroutine reads this value only at the halfway
        // point, so it sees the new selection.
        GameManager.currentSelectedBike = bikeNumber;
    }

    void Bike360Camera()
    {
        if(!isChangeAnimationGoing)
        {
            // Pitch target is -y*120, clamped to -14..60, and yaw target is x*200, clamped to
            // -120..160. Each is blended from its rest value (-12 or 0) by twice the tilt's
            // distance from initAccel; an offset of 0.5 or more gives the full target.
            Vector3 toRotation = new Vector3(Mathf.Lerp(-12, Mathf.Clamp((-Utility.GetAccelerationInput().y) * 2 * 60, -14, 60), Mathf.Abs(initAccel.y - Utility.GetAccelerationInput().y) * 2),
                             Mathf.Lerp(0, Mathf.Clamp(Utility.GetAccelerationInput().x * 2 * 100, -120, 160), Mathf.Abs(initAccel.x - Utility.GetAccelerationInput().x) * 2), 0);

            
            cameraRotationTransform.localRotation = Quaternion.Lerp(cameraRotationTransform.localRotation, Quaternion.Euler(toRotation), Time.deltaTime* rotationDamp360Cam);
        }
    }

    IEnumerator ChangeBikeViewThred(Transform targetBike)
    {
        // For example, a transitionTime of 2 gives a rate of 0.5 per second, so i reaches 1 after
        // about 2 seconds.
        float rate = 1 / transitionTime;
        float i = 0f;

        isChangeAnimationGoing = true;
        Quaternion fromRotaionalPosition = cameraMovementTransform.localRotation;
        Quaternion fromRotation = cameraRotationTransform.rotation;
        Quaternion toRotaionalPosition = Quaternion.LookRotation((targetBike.position - cameraMovementTransform.position).normalized);
        Quaternion toRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        bool isNameChanged = false;
        while (i < 1.0f)
        {
            i += rate * Time.deltaTime;
            cameraMovementTransform.localRotation = Quaternion.Lerp(fromRotaionalPosition, toRotaionalPosition, movementCurve.Evaluate(i));
            // The rotation curve is sampled at i*2, so it reaches curve time 1 halfway through the
            // transition.
            cameraRotationTransform.rotation = Quaternion.Lerp(fromRotation, toRotation, rotationCurve.Evaluate(i * 2));

            // The guard flag makes the feature update happen once per transition.
            if (i > 0.5f && !isNameChanged)
            {
                isNameChanged = true;
                UIManager.Instance.mainPanel.SetBikeFeatures(bikeFeatures[GameManager.currentSelectedBike].bikeName, bikeFeatures[GameManager.currentSelectedBike].engineType, bikeFeatures[GameManager.currentSelectedBike].cylinderType);

            }
            // Yielding 0 resumes on the next frame.
            yield return 0;
        }
        isChangeAnimationGoing = false;
    }
}


[System.Serializable]
public class BikeFeatures
{
    public string bikeName;
    public string engineType;
    public string cylinderType;
}
