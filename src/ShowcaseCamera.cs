/*
 * Orbits the transform it sits on from user input. Each Update, ProcessUserInput turns a slide
 * into an orbit direction and speed, then SmoothCameraOrbit decays that speed. It either applies
 * the drag rotation with a clamped pitch, or, once input stops and speed is low, drifts the yaw at
 * idleAngularVelocity. Input comes from a MobileInputModule created in Initialize. Orbiting and
 * idle drift both pause while UIBikeCamera.isChangeAnimationGoing is set.
 */
using UnityEngine;

public class ShowcaseCamera : MonoBehaviour 
{
    public float 				orbitDamping = 0;						
	public float 				clampAngle = 0;
	public float 				idleAngularVelocity = 0;

	public float 				zoomIntensity = 0;
	public Camera 				viewCamera;
	
	/// <summary>
	/// Assigned in Initialize from Start, and Update relies on it being set.
	/// </summary>
	internal IUSerInput			userInput;
	internal Vector3 			cameraOrbitAngularVelocity;
	internal float 				orbitSpeed;
	internal float				pinchSpeed;
	
	internal Transform 			thisTransform;
	internal Rigidbody 			thisRigidBody;
	internal Vector3 			targetFocusPoint;
	internal float				targetZoomFactor;
	private Vector3				targetRotation;
	private Vector3				lerpedRotation;
	
	private float 				lerpedVelocity;
	
	private void		Awake()
	{
	}
	
	private void		Start()
	{
		Initialize();	
	}

	private void		Update()
	{
        ProcessUserInput();
		SmoothCameraOrbit();
	}

    public void ProcessUserInput()
    {
        // Orbits only on interaction that is not a pinch and only when no bike-change transition
        // is running.
        if (userInput.UserInteraction() && !UIBikeCamera.isChangeAnimationGoing && !userInput.IsPinching())
        {
            ProcessMouseOrbit();
            
        }
    }

	public void ProcessMouseOrbit()
	{
        Vector3 slideDirection = userInput.GetSlideDirection();
        float directionMag = slideDirection.magnitude;
        slideDirection = slideDirection.normalized;
		// Speed is the slide length and direction is its unit vector: a slide of (30,40) gives
		// speed 50 and direction (0.6,0.8), so the yaw velocity is -0.6 and the pitch velocity is
		// 0.8.
		orbitSpeed = directionMag;
		cameraOrbitAngularVelocity.y = -slideDirection.x;
		cameraOrbitAngularVelocity.x = slideDirection.y;
        
	}

	public void		SmoothCameraOrbit()
	{
		// Eases speed toward 0 at a rate set by deltaTime*orbitDamping, and a damping of 0 leaves
		// the speed unchanged.
		orbitSpeed = Mathf.SmoothStep(orbitSpeed, 0, Time.deltaTime * orbitDamping);

        
		// Idle drift starts only once the decaying speed falls below 2 and the user is not
		// touching.
		if (!UIBikeCamera.isChangeAnimationGoing && !userInput.UserInteraction() &&  orbitSpeed < 2)
		{
			// Drift speed ramps up gradually toward idleAngularVelocity, not instantly, and the
			// target yaw then moves ahead by that amount.
			lerpedVelocity = Mathf.Lerp(lerpedVelocity, idleAngularVelocity, Time.deltaTime);
			targetRotation.y = Mathf.Lerp(thisTransform.localEulerAngles.y, targetRotation.y + lerpedVelocity, Time.deltaTime * 5);
			thisTransform.localRotation = Quaternion.Lerp(thisTransform.localRotation, Quaternion.Euler(targetRotation), Time.deltaTime);


		}
		else
		{
			lerpedVelocity = 0;
			// The target is the current angles plus velocity times speed, and pitch is kept
			// between 0 and clampAngle.
			targetRotation = thisTransform.localEulerAngles + cameraOrbitAngularVelocity * orbitSpeed;
			targetRotation.x = Mathf.Clamp(targetRotation.x, 0, clampAngle);
			// be carefull here, rotating on eulerAngles might produce jerk sometimes,
			// one way to remove it is to use smoothdamp for angles measured in eulerAngles
			lerpedRotation.x = Mathf.Lerp(thisTransform.localEulerAngles.x, targetRotation.x, Time.deltaTime * 4);
			// Pitch eases four times faster than yaw and roll.
			lerpedRotation.y = Mathf.Lerp(thisTransform.localEulerAngles.y, targetRotation.y, Time.deltaTime);
			lerpedRotation.z = Mathf.Lerp(thisTransform.localEulerAngles.z, targetRotation.z, Time.deltaTime);
			thisTransform.localEulerAngles = lerpedRotation;
		}
	}

	public void		ProcessPinching()
	{
		// Acts only while pinchSpeed is positive: it turns the camera toward targetFocusPoint,
		// decays pinchSpeed by orbitDamping, and shifts field of view by
		// targetZoomFactor*zoomIntensity within 20 to 100.
		if (pinchSpeed > 0)
		{
			viewCamera.transform.rotation = Quaternion.Lerp(
				viewCamera.transform.rotation, 
				Quaternion.LookRotation(targetFocusPoint - viewCamera.transform.position),
				Time.deltaTime * pinchSpeed * 0.5f);
			
			pinchSpeed = Mathf.Lerp(pinchSpeed, 0, Time.deltaTime * orbitDamping);
			viewCamera.fieldOfView = Mathf.Clamp(Mathf.Lerp(viewCamera.fieldOfView, viewCamera.fieldOfView + (targetZoomFactor * zoomIntensity), Time.deltaTime * pinchSpeed), 20, 100);            
		}
	}
	
	private void		Initialize()
	{
		cameraOrbitAngularVelocity = Vector3.zero;
		orbitSpeed = 0;
		thisTransform = transform;
		pinchSpeed = 0;
        userInput = new MobileInputModule();
	}
}
