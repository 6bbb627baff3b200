/*
 * Drives a slingshot-style launcher through a state machine run from Update. A NewCatEvent hands
 * it a cat, which it loads and announces with a ClickerRequest; a click near the start position
 * begins aiming. While the button is held, the cursor drag becomes a stretch percent and a rail
 * angle, and the chair slides back along the rail. Releasing with enough stretch springs the chair
 * forward and launches the cat with an impulse scaled by stretch. Listeners are added in Start and
 * removed in OnDestroy.
 */
using UnityEngine;

[RequireComponent (typeof (InputManager))]
[RequireComponent (typeof (AudioSource))]
public class Railgun : MonoBehaviour {
	/// <summary>
	/// Cycle driven by Update: Waiting until a cat arrives, ReadyForCat until clicked, AimingCat
	/// while held, FireCat until the chair reaches the launch point.
	/// </summary>
	public enum RailgunState {
		Waiting,
		ReadyForCat,
		AimingCat,
		FireCat
	}

	public Transform m_StartPosition;
	public Transform m_LaunchPoint;
	public Transform m_RearPosition;

	public Transform m_Chair;
	public Transform m_Rails;

	public float m_ClickRange = 5f;
	public float m_MaxStretch = 10f;
	public float m_DragRatio = 0.5f;
	public float m_MaxAngle = 90f;
	public float m_MinAngle = -46f;

	public float m_PreArrowReadyTime = 3f;
	public float m_LaunchPower = 40f;
	public float m_SuperPosCatAngleShift = 5f;
	public GameObject m_OffscreenArrow;
	public GameObject m_superPosCatTemplate;
	

	/// <summary>
	/// Overwritten in Start by the vertical gap between start position and launch point, then used
	/// as the cat's local Y inside the chair.
	/// </summary>
	private float m_chairYOffset = 2f;

	private RailgunState m_railState;
	private GameObject m_catTemplate;
	private GameObject m_arrow;
	private Vector3 m_chairVelocity;
	private Vector3 m_aimBall;
	/// <summary>
	/// Captured once in Start, so aiming measures against a fixed origin even while the chair
	/// moves.
	/// </summary>
	private Vector3 m_initStartPos;

	private FireableCat m_fireableCat;

	private int m_catFireIndex;
	private float m_elapsedReadyTime;

	private InputManager m_input;
	private AudioSource m_audio;

	public AudioClip[] audioClips;

	/// <summary>
	/// Set by CatInLaunchPositionEvent; while true, ReadyForCat pins the cat's velocity to zero.
	/// Cleared at launch.
	/// </summary>
	private bool m_catInLaunchPosition;

	/// <summary>
	/// Removes the listeners added in Start so the event hub stops calling into a destroyed
	/// component.
	/// </summary>
	private void OnDestroy() {
		Events.instance.RemoveListener<NewCatEvent>(GetNextCat);
		Events.instance.RemoveListener<CatInLaunchPositionEvent>(CatInPosition);
	}

	/// <summary>
	/// While aiming, editor gizmos show the aim ball, the fixed origin and the line between them.
	/// </summary>
	private void OnDrawGizmos() {
		if (m_railState == RailgunState.AimingCat) {
			Gizmos.color = Color.blue;
			Gizmos.DrawWireSphere(m_aimBall, 0.25f);
			Gizmos.DrawWireSphere(m_initStartPos, 0.25f);
			Gizmos.DrawLine(m_aimBall, m_initStartPos);
		}
	}

	private void Start () {
		m_railState = RailgunState.Waiting;

		Events.instance.AddListener<NewCatEvent>(GetNextCat);
		Events.instance.AddListener<CatInLaunchPositionEvent>(CatInPosition);

		m_input = GetComponent<InputManager>();
		m_audio = GetComponent<AudioSource>();

		// For example, start at y=3 and launch point at y=1 give an offset of 2.
		m_chairYOffset = m_StartPosition.position.y - m_LaunchPoint.position.y;
		m_initStartPos = m_StartPosition.position;
	}
	
	private void Update () {
		switch (m_railState) {
		case RailgunState.Waiting:
			break;
		case RailgunState.ReadyForCat:
			UpdateReady();
			break;
		case RailgunState.AimingCat:
			UpdateAiming();
			break;
		case RailgunState.FireCat:
			UpdateFire();
			break;
		}

	}

	private void UpdateReady() {
		if (m_input.ClickDown) {

			float distance = Vector3.Distance(m_input.WorldCursorPosition, m_StartPosition.position);
			// Only clicks within m_ClickRange world units of the start position begin aiming; any
			// other click falls through to the timer.
			if (distance < m_ClickRange) {
				m_elapsedReadyTime = 0f;

				if (m_arrow != null) {
					Destroy(m_arrow);
				}

				Events.instance.Raise(new ClickerComplete(gameObject));
				m_railState = RailgunState.AimingCat;
				// Reset so the previous shot's stretch does not carry over into this aim.
				m_fireableCat.StretchPercent = 0f;
				m_catTemplate.transform.position = m_StartPosition.position;
				// Parenting to the chair lets the cat ride along as the chair slides during
				// aiming.
				m_fireableCat.FireCat.transform.parent = m_Chair;
				m_fireableCat.FireCat.transform.localPosition = new Vector3(0f, m_chairYOffset, 0f);

				Events.instance.Raise(new AimCatEvent(gameObject));
				Events.instance.Raise(new CameraFollowEvent(m_fireableCat.FireCat.transform));
			}
		}

		// Keeps counting while no aim starts; after m_PreArrowReadyTime seconds, an off-screen
		// arrow tracks the chair.
		m_elapsedReadyTime += Time.deltaTime;
		if ((m_elapsedReadyTime >= m_PreArrowReadyTime) && (m_arrow == null)) {
			m_arrow = (GameObject)Instantiate(m_OffscreenArrow, transform.position, transform.rotation);
			m_arrow.GetComponent<OffscreenIndicator>().SetFollow(m_Chair, true);
		}

		m_fireableCat.FireCat.transform.rotation = m_Rails.transform.rotation;

		if (m_catInLaunchPosition) {
			m_fireableCat.FireCat.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
		}
	}
	
	private void UpdateAiming() {
		if (m_input.ClickUp) {
			// A release below 15% stretch cancels: chair and cat go back, a new ClickerRequest is
			// raised and the camera is freed.
			if (m_fireableCat.StretchPercent < 0.15f) {
				m_railState = RailgunState.ReadyForCat;
				m_Chair.position = m_LaunchPoint.position;
				m_fireableCat.FireCat.transform.position = m_StartPosition.position;

				Events.instance.Raise(new ClickerRequest(m_StartPosition.gameObject, gameObject));
				Events.instance.Raise(new FreeCameraEvent(true));
			} else {
				m_railState = RailgunState.FireCat;
			}
		} else {

			Vector3 cursor = Vector3.zero;
			if (m_input.Moved) {
				cursor = m_input.WorldCursorPosition - m_initStartPos;
			}

			// The drag is scaled by m_DragRatio, then clamped to m_MaxStretch; for example, offset
			// (-12,0) with ratio 0.5 and max 10 gives (-6,0) and stretch 0.6.
			m_aimBall = m_initStartPos + Vector3.ClampMagnitude(m_DragRatio * cursor, m_MaxStretch);

			Vector3 mouseWPos = m_input.WorldCursorPosition;

			// A cursor right of the origin pins the aim ball's x, so only backward pulls add
			// horizontal stretch.
			if (mouseWPos.x > m_initStartPos.x) {
				m_aimBall.x = m_initStartPos.x;
			}

			m_fireableCat.StretchPercent = Vector2.Distance(m_initStartPos,m_aimBall)/ m_MaxStretch;

			float angle = Mathf.Atan2(cursor.y, cursor.x) * Mathf.Rad2Deg + 180;

			float distanceY = m_aimBall.y - m_initStartPos.y;

			// Pulling up tilts toward m_MinAngle and pulling down toward m_MaxAngle, in proportion
			// to the vertical offset over m_MaxStretch; for example, distanceY -5 with max 10
			// gives Lerp(0,90,0.5) = 45 degrees.
			if (distanceY > 0) {
				float angleRatio = distanceY / m_MaxStretch;
				angle = Mathf.Lerp(0, m_MinAngle, angleRatio);
			} else {
				float angleRatio = Mathf.Abs(distanceY / m_MaxStretch);
				angle = Mathf.Lerp(0, m_MaxAngle, Mathf.Abs(angleRatio));
			}

			// Moves 90% of the way to the target each frame, smoothing the rail's turn.
			Quaternion railRotation = Quaternion.Lerp(m_Rails.transform.rotation, Quaternion.Euler(0, 0, angle), 0.9f);

			m_Rails.transform.rotation = railRotation;
			m_Chair.transform.rotation = railRotation;
			m_fireableCat.FireCat.transform.rotation = railRotation;

			// The ray runs from the launch point toward the rear; the chair sits at stretch times
			// rail length along it, so 0 is the launch point and 1 is the rear.
			Ray2D ray = default(Ray2D);
			ray.origin = m_LaunchPoint.position;
			ray.direction = m_RearPosition.position - m_LaunchPoint.position;

			m_Chair.position = ray.GetPoint((m_RearPosition.position - m_LaunchPoint.position).magnitude * m_fireableCat.StretchPercent);
			m_fireableCat.FireCat.transform.localPosition = new Vector3(0f, m_chairYOffset, 0f);
			// The fire direction points from rear to launch point, opposite to the pull.
			m_fireableCat.CatFireVector = -ray.direction.normalized;
		}
	}
	
	private void UpdateFire() {
		Vector3 chairStartPos = m_Chair.transform.position;
		// The spring drives the chair back to the launch point, with m_chairVelocity carried
		// between frames.
		Springy.Spring(ref chairStartPos, ref m_chairVelocity, m_LaunchPoint.position, 0.4f, 60 * Mathf.PI * 0.1f, Time.deltaTime);
		m_Chair.position = chairStartPos;

		m_fireableCat.FireCat.transform.position = m_Chair.position + new Vector3(0f, 1f, 0f);
	
		// The launch fires once the chair is within 0.5 units of the launch point.
		if (Vector3.Distance(m_Chair.position, m_LaunchPoint.position) < 0.5f) {

			m_catInLaunchPosition = false;

			m_fireableCat.FireCat.transform.parent = null;
			EnableCat(m_fireableCat.FireCat);

			Rigidbody2D cat = m_fireableCat.FireCat.GetComponent<Rigidbody2D>();

			// The impulse is m_LaunchPower times stretch; for example, 40 × 0.6 = 24 along the
			// fire vector.
			Vector3 catVelocity = m_fireableCat.CatFireVector * (m_LaunchPower * m_fireableCat.StretchPercent);

			// disables gravity for photon cats
			cat.gravityScale = 1;
			if (cat.GetComponent<PhotonCat>() != null) {
				cat.gravityScale = 0;
			}

			// Cleared so the impulse alone sets the launch speed.
			cat.velocity = Vector3.zero;

			cat.GetComponent<BaseCat>().ZeroTail(true);
			cat.AddForce(catVelocity, ForceMode2D.Impulse);

			GameObject redArrow = (GameObject)Instantiate(m_OffscreenArrow, transform.position, transform.rotation);
			redArrow.GetComponent<OffscreenIndicator>().SetFollow(m_fireableCat.FireCat.transform, false);

			if (m_fireableCat.FireCat.GetComponent<SuperPositionCat>() != null) {
				int superPosCount = m_fireableCat.FireCat.GetComponent<SuperPositionCat>().FireCount;

				// Slot 0 holds the original cat and slots 1..FireCount hold copies; all are sent
				// together in CatapultFiredEvent.
				GameObject[] superPosCats = new GameObject[superPosCount + 1];
				superPosCats[0] = m_fireableCat.FireCat;
				bool switcher = false;

				for (int i = 1; i <= superPosCount; i++) {
					GameObject cat2 = (GameObject)Instantiate(m_superPosCatTemplate, m_fireableCat.FireCat.transform.position, transform.rotation);

					EnableCat(cat2.gameObject);

					cat2.GetComponent<BaseCat>().m_catState = BaseCat.CatState.Loaded;

					cat = cat2.GetComponent<Rigidbody2D>();

					cat.gravityScale = 1;

					cat.velocity = Vector2.zero;

					cat.GetComponent<BaseCat>().ZeroTail(true);

					Vector3 shiftedVelocity;
					// Copies alternate between rotations about -z and +z by
					// m_SuperPosCatAngleShift; with shift 5, copy 1 goes at -5°, copy 2 at +5°,
					// copy 3 at -5°.
					if (switcher) {
						shiftedVelocity = Quaternion.AngleAxis(m_SuperPosCatAngleShift, new Vector3(0f, 0f, 1f)) * catVelocity;
						switcher = false;
					} else {
						shiftedVelocity = Quaternion.AngleAxis(m_SuperPosCatAngleShift, new Vector3(0f, 0f, -1f)) * catVelocity;
						switcher = true;
					}
					cat.AddForce(shiftedVelocity, ForceMode2D.Impulse);

					GameObject orangeArrow = (GameObject)Instantiate(m_OffscreenArrow, transform.position, transform.rotation);
					orangeArrow.GetComponent<OffscreenIndicator>().SetFollow(cat2.transform, false);

					superPosCats[i] = cat2;
				}
				Events.instance.Raise(new CatapultFiredEvent(superPosCats));
			} else {
				Events.instance.Raise(new CatapultFiredEvent(new GameObject[] { m_fireableCat.FireCat }));
			}

			EventLogger.instance.LogEvent(new CatFiredLogEvent(m_fireableCat.FireCat.GetComponent<BaseCat>().m_CatName, m_fireableCat.CatFireVector, m_fireableCat.StretchPercent));

			 
		 	// Each launch plays the first clip at a random pitch between 1 and 3.
		 	m_audio.pitch = Random.Range(1f,3f);
			m_audio.PlayOneShot(audioClips[0] , 1);

			Events.instance.Raise(new CameraFollowEvent(m_fireableCat.FireCat.transform));
			// Stays idle until the next NewCatEvent loads another cat.
			m_railState = RailgunState.Waiting;
		}
	}
	
	/// <summary>
	/// Stores the delivered cat, then loads it onto the rail.
	/// </summary>
	private void GetNextCat(NewCatEvent e) {
		m_catTemplate = e.NewCat;
		PrepNewCat();
	}
	
	private void DisableCat(GameObject cat) {
		EnableCat(cat, false);
	}
	
	private void EnableCat(GameObject cat) {
		EnableCat(cat, true);
	}
	
	/// <summary>
	/// The sprite renderer is used without a null check, while the collider is toggled only if
	/// present.
	/// </summary>
	private void EnableCat(GameObject cat, bool enable) {
		cat.GetComponent<SpriteRenderer>().enabled = enable;

		Collider2D c = cat.GetComponent<Collider2D>();
		if (c != null) {
			c.enabled = enable;
		}
	}

	private void CatInPosition(CatInLaunchPositionEvent e) {
		m_catInLaunchPosition = true;
	}

	/// <summary>
	/// The loaded cat is held with no gravity and no velocity until launch, when UpdateFire
	/// restores gravity (0 for photon cats).
	/// </summary>
	private void PrepNewCat() {
		m_fireableCat.FireCat = m_catTemplate;
		m_fireableCat.FireCat.GetComponent<Rigidbody2D>().gravityScale = 0; 
		m_fireableCat.FireCat.GetComponent<Rigidbody2D>().velocity = Vector3.zero;

		m_fireableCat.FireCat.GetComponent<BaseCat>().ZeroTail(false);

		Events.instance.Raise(new ClickerRequest(m_StartPosition.gameObject, gameObject));

		m_railState = RailgunState.ReadyForCat;
	}
}
