/*
 * Keeps an indicator sprite for a followed Transform: hidden while the target is on screen,
 * otherwise pinned inside the screen edge in the target's direction. Each Update destroys the
 * indicator once the target is gone, then handles clicks, then repositions. A click within 1 world
 * unit raises ClickerComplete and IndicatorClickedEvent. Accelerator indicators, set up by
 * SetFollow, are enlarged ×4, keep a fixed rotation and pair a ClickerRequest with a
 * ClickerComplete around each offscreen spell. GameCompletedEvent stops click handling, and
 * IndicatorAnimateEvent toggles the Animator for a matching cat.
 */
using UnityEngine;

[RequireComponent(typeof(InputManager))]
public class OffscreenIndicator : MonoBehaviour
{
	public Transform m_FollowTarget; //if this is null, object will self destroy
	public Color m_NewCatColor = Color.red;
	public Color m_CatColor = Color.blue;
	
	/// <summary>
	/// Set when Update raises a ClickerRequest and cleared when it raises the matching
	/// ClickerComplete, so one request is raised per offscreen spell.
	/// </summary>
	private bool clicker;
	/// <summary>
	/// Set only by SetFollow with isAccelerator true; nothing here resets it.
	/// </summary>
	private bool followingAccel;

	private bool m_isOffScreen;
	private SpriteRenderer m_spriteRenderer;
	private InputManager m_input;
	private bool m_gameOver;
	
	/// <summary>
	/// Unsubscribes so the event system no longer calls handlers on this destroyed object.
	/// </summary>
	private void OnDestroy()
	{
		Events.instance.RemoveListener<IndicatorAnimateEvent>(Animate);
		Events.instance.RemoveListener<GameCompletedEvent>(GameCompleted);
	}
	
	// Use this for initialization
	void Start ()
	{
		m_spriteRenderer = GetComponent<SpriteRenderer>();
		m_input = GetComponent<InputManager>();
		Events.instance.AddListener<IndicatorAnimateEvent>(Animate);
		Events.instance.AddListener<GameCompletedEvent>(GameCompleted);
	}
	
	void ProcessClick()
	{
		//only process clicks for catapult calling if sprite renderer is visible
		if (m_input.ClickDown && m_spriteRenderer.enabled && !m_gameOver)
		{
			// z is zeroed so the distance ignores depth and is measured in the 2D plane.
			Vector3 pos = Camera.main.ScreenToWorldPoint(m_input.CursorPosition);
			pos.z = 0.0f;
			float distance = Vector3.Distance(pos, transform.position);
			
			if (distance < 1.0f)
			{
				Events.instance.Raise(new ClickerComplete(this.gameObject));
				Events.instance.Raise(new IndicatorClickedEvent(m_FollowTarget));
			}
		}
	}
	
	void FollowTargetExists()
	{
		if (!m_FollowTarget)
		{
			m_FollowTarget = null; //need to do after checking since unity bool is killed by nulling
			Destroy(this.gameObject);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		//if follow target doesn't exist, self destroy
		FollowTargetExists();
		// Runs before visibility is recomputed, so it sees the sprite state from the previous
		// frame.
		ProcessClick();
		
		if (m_FollowTarget != null)
		{
			Vector3 pos = Camera.main.WorldToScreenPoint(m_FollowTarget.transform.position);
			// Strict pixel bounds, so a target exactly on a screen edge counts as off screen.
			if (pos.x > 0.0f && pos.x < Screen.width && pos.y > 0.0f && pos.y < Screen.height)
			{
				m_isOffScreen = false;
				m_spriteRenderer.enabled = false;
			}
			else
			{
				m_isOffScreen = true;
				m_spriteRenderer.enabled = true;
			}
			
			if (m_isOffScreen)
			{
				if (followingAccel && !clicker && m_spriteRenderer)
				{
					Events.instance.Raise(new ClickerRequest(this.gameObject, this.gameObject));
					clicker = true;
				}

				// Moves the origin to the screen centre so the angle is measured from the centre
				// toward the target.
				Vector3 halfScreenSize = new Vector3(Screen.width, Screen.height, 0.0f) / 2.0f;
				pos -= halfScreenSize;
				
				float angle = Mathf.Atan2(pos.y, pos.x);
				// After this shift, (sine, cosine) is the unit direction to the target; a target
				// to the right gives angle -90° and sine 1, cosine 0.
				angle -= 90 * Mathf.Deg2Rad;
				
				float cosine = Mathf.Cos(angle);
				float sine = -Mathf.Sin(angle);
				
				pos = halfScreenSize + new Vector3(sine * 150.0f, cosine * 150.0f, 0.0f);
				
				// Slope dy/dx of that direction; with sine 0 (target straight above or below), m
				// is infinite and x below evaluates to 0.
				float m = cosine / sine;
				// Keeps the indicator inset to 90% of the half-screen, e.g. 1920×1080 gives bounds
				// (864, 486).
				Vector3 screenBounds = halfScreenSize * 0.9f;
				
				// First projects onto the top or bottom line; with slope 1 the result is (486,
				// 486), inside the side bounds.
				if(cosine > 0)
				{
					pos = new Vector3(screenBounds.y / m, screenBounds.y, 0.0f);
				}
				else
				{
					pos = new Vector3(-screenBounds.y / m, -screenBounds.y, 0.0f);
				}
				
				// A shallow slope such as 0.25 gives x = 1944, so the point is moved onto the side
				// line at y = 864 × 0.25 = 216, with x pulled in by 15 × scale.
				if(pos.x > screenBounds.x)
				{
					pos = new Vector3(screenBounds.x - (15.0f * transform.localScale.x), screenBounds.x * m, 0.0f);
				}
				else if(pos.x < -screenBounds.x)
				{
					pos = new Vector3(-screenBounds.x + (15.0f * transform.localScale.x), -screenBounds.x * m, 0.0f);
				}
				
				pos += halfScreenSize;
				Vector3 worldPos = Camera.main.ScreenToWorldPoint(pos);
				worldPos.z = 0;
				transform.position = worldPos;
				
				// Accelerator indicators keep a fixed 90° rotation instead of pointing at the
				// target.
				if (followingAccel)
				{
					angle = Mathf.PI / 2;
				}
				transform.localRotation = Quaternion.Euler(0, 0, angle * Mathf.Rad2Deg);
			}
			else
			{
				//don't move, and set to clicking state
				if (followingAccel && clicker)
				{
					Events.instance.Raise(new ClickerComplete(this.gameObject));
					clicker = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Can run before Start because it fetches the renderer itself. It multiplies the current
	/// scale, so a second call compounds the factor (×4 twice gives ×16).
	/// </summary>
	public void SetFollow(Transform forceFollowObj, bool isAccelerator)
	{
		m_FollowTarget = forceFollowObj;
		
		if (m_spriteRenderer == null)
		{
			m_spriteRenderer = GetComponent<SpriteRenderer>();
		}
		
		// Stays hidden until Update decides visibility.
		m_spriteRenderer.enabled = false;
		
		if (isAccelerator)
		{
			followingAccel = true;
			m_spriteRenderer.color = m_NewCatColor;
			GetComponent<Animator>().enabled = true;
			
			transform.localScale = transform.localScale * 4;
		}
		else
		{
			m_spriteRenderer.color = m_CatColor;
			transform.localScale = transform.localScale * 2;
			GetComponent<Animator>().enabled = false;
		}
	}

	private void GameCompleted(GameCompletedEvent e)
	{
		m_gameOver = true;
		// Closes any pending clicker request for this indicator.
		Events.instance.Raise(new ClickerComplete(this.gameObject));
	}
	
	private void Animate(IndicatorAnimateEvent e)
	{
		if (m_FollowTarget != null && e.Cat == m_FollowTarget.gameObject)
		{
			GetComponent<Animator>().enabled = e.Animate;
			// m_isOffScreen comes from the last Update, so a request is raised only if the target
			// was already off screen.
			if (e.Animate && m_isOffScreen)
			{
				Events.instance.Raise(new ClickerRequest(this.gameObject, this.gameObject));
			}
			else
			{
				Events.instance.Raise(new ClickerComplete(this.gameObject));
			}
		}
	}
}
