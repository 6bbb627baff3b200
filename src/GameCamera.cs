/*
 * Positions the camera. Update turns drag input into m_cameraDragSpeed, with inertia that fades
 * after release. FixedUpdate builds the next target from m_originPosition and lets UpdateFollow or
 * the drag speed move it. It then clamps the target between the boundary transforms, smooth-damps
 * toward it and adds shake on top. Event handlers set or clear the follow target, start shakes,
 * snap back on an indicator click and freeze the camera once the game completes. m_originPosition
 * holds the position without shake and is shared by FixedUpdate and UpdateCameraShake.
 */
using UnityEngine;

[RequireComponent(typeof(InputManager))]
public partial class GameCamera : MonoBehaviour {

	public float m_StartTime = 2.0f;
	public Transform m_LeftBoundary;
	public Transform m_RightBoundary;
	public Transform m_ShowLevelCameraPosition;

	// The distance from the top of the cat that the camera is allowed to get
	public float m_AllowableHeightDelta = 10.0f;

	// How big the camera gets when following a cat
	public float m_MaxOrthoSize = 10.0f;
	// How long it takes for the camera to zoom in and out
	public float m_ZoomLerpTime = 0.08f;
	
	// These determine how slow/fast the camera moves. Higher numbers move faster:
	//   (m_LerpTime is the time that it takes to get to the destination: small = fast)
	public float m_LerpTime = 0.015f;
	public float m_CameraDragTime = 0.25f;

	// The amount of time before the camera accepts the next input. Good for avoiding motion sickness
	public float m_DragThreshold = 0.2f;

	// Camera shake values:
	public float m_ShakeImpactThreshold = 10.0f;
	public float m_ImpactShakeTime = 0.5f;
	public float m_ShakeIntensity = 0.5f;
	public float m_ShakeMaxThreshold = 30.0f;

	private Transform m_followTarget;
	private Rigidbody2D m_followRigidBody;
	private InputManager m_input;

	/// <summary>
	/// Inertia state: direction and speed of the last drag, and when it was released.
	/// </summary>
	private Vector2 scrollDirection = Vector2.zero;
	private float scrollVelocity = 0;
	private float timeTouchPhaseEnded;
	private float inertiaDuration = 1f;
	/// <summary>
	/// Drag multiplier: a delta x of 5 at deltaTime 0.016 gives a drag speed of 8, which
	/// FixedUpdate adds to x.
	/// </summary>
	private float moveSensitivityX = 100;

	private Vector3 m_originPosition;
	private Vector3 m_velocity = Vector3.zero;
	private float m_cameraDragSpeed = 0.0f;
	private float m_cameraDragChangeInX = 0.0f;

	private float m_startOrthosize;
	private bool m_gameCompleted = false;

	private bool m_cameraShake = false;
	private float m_shakeTimeRemaining = 0;

	/// <summary>
	/// m_firstUpdate guards the one-time jump to the level overview, and m_firstMove is set by the
	/// first drag, which ends the timed return to the start position.
	/// </summary>
	private bool m_firstUpdate = false;
    private bool m_firstMove = false;
	private float m_currStartTime = 0.0f;
	private Vector3 m_startCameraPosition;

	private float m_currentShakeIntensity;

    private float constraintVelocity;

	void OnDestroy() {
		Events.instance.RemoveListener<CameraFollowEvent>(CameraFollowStart);
		Events.instance.RemoveListener<FreeCameraEvent>(FreeCamera);
		Events.instance.RemoveListener<IndicatorClickedEvent>(IndicatorClicked);
		Events.instance.RemoveListener<GameCompletedEvent>(GameDone);

		Events.instance.RemoveListener<CatMadeFirstContactEvent>(CatMadeContact);
		Events.instance.RemoveListener<CameraShakeEvent>(CameraShakeHandler);
	}

	// Use this for initialization
	void Start () {
		Events.instance.AddListener<CameraFollowEvent>(CameraFollowStart);
		Events.instance.AddListener<FreeCameraEvent>(FreeCamera);
		Events.instance.AddListener<IndicatorClickedEvent>(IndicatorClicked);
		Events.instance.AddListener<GameCompletedEvent>(GameDone);

		Events.instance.AddListener<CatMadeFirstContactEvent>(CatMadeContact);
		Events.instance.AddListener<CameraShakeEvent>(CameraShakeHandler);

		m_input = transform.GetComponent<InputManager>();

		m_startOrthosize = Camera.main.orthographicSize;

		m_originPosition = transform.position;
		m_startCameraPosition = transform.position;
	}

	void Update () {

		// Drag the camera if we aren't following a cat
		if(m_followTarget == null){

			// After release, speed fades linearly to zero over inertiaDuration: scrollVelocity 200
			// half a second later gives 100, and with the factor 0.5, deltaTime 0.02 and direction
			// (1, 0) that moves 1 unit.
			if(m_input.Moved == false && scrollVelocity != 0.0f)
			{
				// Going to need this to ramp back down
                float t = (Time.time - timeTouchPhaseEnded) / inertiaDuration;

                // Calculate the speed using the timer, this will gradually reduce the speed over time
                float frameVelocity = Mathf.Lerp(scrollVelocity, 0, t);

                // Move, but remember to use delta so it moves mouse distance not based on time!
                m_cameraDragSpeed = (scrollDirection.normalized * (frameVelocity * 0.5f) * Time.deltaTime).x;
                m_cameraDragSpeed = Mathf.Clamp(m_cameraDragSpeed, -100, 100);
                // Touch input reverses the sign relative to mouse input.
                if (m_input.UseTouch) {
                    m_cameraDragSpeed *= -1;
                }
			   
			}
            // A new press cancels any inertia.
            if (m_input.ClickDown)
            {
                scrollVelocity = 0.0f;
                m_cameraDragSpeed = 0.0f;
            }
		    else if (m_input.Moved)
		    {
			    Vector2 avgVelocity = m_input.DeltaPosition;

                m_cameraDragSpeed = avgVelocity.x * moveSensitivityX * Time.deltaTime;
                m_cameraDragSpeed = Mathf.Clamp(m_cameraDragSpeed, -100, 100);
                if (m_input.UseTouch) {
                    m_cameraDragSpeed *= -1;
                }
                scrollDirection = m_input.DeltaPosition.normalized;

                // Touch speed uses the touch's own delta time, and a zero time would divide by
                // zero, so speed is zeroed instead.
                float deltaTime = !m_input.ActiveTouch ? Time.deltaTime : m_input.TouchDeltaTime;
                if (deltaTime == 0)
                {
                    scrollVelocity = 0.0f;
                }
                else
                {
                    scrollVelocity = m_input.DeltaPosition.magnitude / (deltaTime);

                }
            }
            else if (m_input.ClickUp)
            {
                // The release time starts the inertia fade above.
                timeTouchPhaseEnded = Time.time;
            }
            
        }
    }
	void FixedUpdate () {

		// On the first step of an attempt that isn't a retry, the camera jumps to the level
		// overview x.
		if (!m_firstUpdate && !SceneManager.Instance.IsRetry) {
			Vector3 newPosition = transform.position;
			newPosition.x = m_ShowLevelCameraPosition.position.x;
			transform.position = newPosition;
			m_originPosition = transform.position;
			m_firstUpdate = true;
		}

		Vector3 nextPosition = m_originPosition;

		if(m_input.Moved && !m_firstMove)
        {
            m_firstMove = true;
        }
		

        // Until the first drag, after m_StartTime seconds the target becomes the start position,
        // which pans back from the overview.
        if(!m_firstMove)
        {
            m_currStartTime += Time.deltaTime;
            if (m_currStartTime >= m_StartTime)
            {
                nextPosition = m_startCameraPosition;
            }
        }

		if(m_followTarget != null){
			UpdateFollow( ref nextPosition);
		}
		else {
			UpdateFreeCamera( ref nextPosition);
		}

		ConstrainCamera( ref nextPosition);

		// After GameCompletedEvent the camera stays where it is.
		if(!m_gameCompleted) {
			// Resetting to m_originPosition removes last step's shake offset before smoothing.
			transform.position = m_originPosition;
			transform.position = Vector3.SmoothDamp(transform.position, nextPosition, ref  m_velocity, m_LerpTime);

			if(m_cameraShake) {
				m_shakeTimeRemaining -= Time.deltaTime;

				// While time remains, UpdateCameraShake saves the smoothed position as origin and
				// adds an offset; otherwise the origin follows the smoothed position.
				if(m_shakeTimeRemaining > 0.0f) {
					UpdateCameraShake();
				}
				else {
					m_cameraShake = false;
					m_shakeTimeRemaining = 0.0f;
				}
			}
			else {
				m_originPosition = transform.position;
			}
		}
	}

	private void UpdateFreeCamera(ref Vector3 newPosition) {
		newPosition.x += m_cameraDragSpeed;
	}

	private void UpdateCameraShake() {
		m_originPosition = transform.position;

		Vector3 newPosition = transform.position + ((Vector3)Random.insideUnitCircle * m_currentShakeIntensity);

		transform.position = newPosition;
	}

	private void ConstrainCamera( ref Vector3 newPosition) {
		// Half the visible width: orthographic size 10 on 1920x1080 gives 17.78, so x is kept
		// 17.78 inside each boundary.
		float distanceToSide = Camera.main.orthographicSize * Screen.width/Screen.height;
		float x = Mathf.Clamp(newPosition.x,
		                      m_LeftBoundary.position.x + distanceToSide,
		                      m_RightBoundary.position.x - distanceToSide);
		
		// Constrain x of the camera
		Springy.Spring(ref newPosition.x, ref constraintVelocity, x, 0.8f, Mathf.PI * 1000, Time.deltaTime);
	}

	private void IndicatorClicked(IndicatorClickedEvent e) {
		BaseCat cat = e.FollowedObject.GetComponent<BaseCat>();

		// Only a non-cat indicator snaps the camera: x returns to the start position, and origin
		// and drag are reset so smoothing doesn't pull it back.
		if(cat == null) {
			Vector3 newPosition = m_startCameraPosition; // Camera default pos and velocity
			newPosition.y = transform.position.y;
			newPosition.z = transform.position.z;
			transform.position = newPosition;

			m_originPosition = newPosition;
			m_cameraDragSpeed = 0.0f;
		}
	}

	private void GameDone(GameCompletedEvent e) {
		m_gameCompleted = true;
	}

	private void CameraFollowStart(CameraFollowEvent e) {

		bool toFollow = true;
		// A followed cat is never swapped for a non-cat target, while a cat target always takes
		// over.
		if(m_followTarget != null && m_followTarget.GetComponent<BaseCat>() != null
		        && e.ToFollow.GetComponent<BaseCat>() == null) {
			toFollow = false;
		}

		if(toFollow) {
			m_followTarget = e.ToFollow;
			m_followRigidBody = e.ToFollow.GetComponent<Rigidbody2D>();
			m_cameraDragSpeed = 0;
		}
	}


	private void FreeCamera(FreeCameraEvent e) {
		if (e.Force) {
			m_followTarget = null;
			m_cameraDragSpeed = 0;
		}
		// Without force, only free the camera if we are following a laser
		else if ( (m_followTarget != null) && (m_followTarget.GetComponent<Laser>() != null) ) {
			m_followTarget = null;
			m_cameraDragSpeed = 0;
		}
	}

	private void CatMadeContact(CatMadeFirstContactEvent e) {
		// A shake starts only at or above the threshold and never while one runs: impact 15 gives
		// scale 0.5, which means 0.25 seconds at intensity 0.25 with default settings.
		if((e.Impact >= m_ShakeImpactThreshold) && !m_cameraShake) {
			m_cameraShake = true;
			float scale = Mathf.Clamp(e.Impact / m_ShakeMaxThreshold, 0, 1);
			m_shakeTimeRemaining = m_ImpactShakeTime * scale;
			m_currentShakeIntensity = m_ShakeIntensity * scale;
		}
	}

	private void CameraShakeHandler(CameraShakeEvent e) {
		// Explicit shake requests replace any running shake.
		m_cameraShake = true;
			m_shakeTimeRemaining = e.Time;
			m_currentShakeIntensity = e.Intensity;

	}
}
