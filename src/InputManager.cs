using UnityEngine;

/// <summary>
/// The pointer, mouse or first touch, as its readers see it. Every value comes from this frame's input,
/// so all readers agree within a frame whatever order they update in.
/// </summary>
public class InputManager : MonoBehaviour
{
	private Vector3 m_lastMousePosition;
	private bool m_useTouch;

	void Awake()
	{
		m_lastMousePosition = Input.mousePosition;
	}

	// LateUpdate runs after every reader's Update, so the mouse delta spans exactly one frame.
	void LateUpdate()
	{
		m_lastMousePosition = Input.mousePosition;
	}

	public bool ActiveTouch
	{
		get { return Input.touchCount > 0; }
	}

	public bool UseTouch
	{
		get
		{
			if (ActiveTouch)
			{
				m_useTouch = true;
			}
			else if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
			{
				m_useTouch = false;
			}
			return m_useTouch;
		}
	}

	public bool ClickDown
	{
		get { return ActiveTouch ? Input.GetTouch(0).phase == TouchPhase.Began : Input.GetMouseButtonDown(0); }
	}

	public bool ClickUp
	{
		get
		{
			if (ActiveTouch)
			{
				TouchPhase phase = Input.GetTouch(0).phase;
				return phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
			}
			return Input.GetMouseButtonUp(0);
		}
	}

	/// <summary>
	/// Held after the frame it went down: a drag in progress, moving or not.
	/// </summary>
	public bool Moved
	{
		get
		{
			if (ActiveTouch)
			{
				TouchPhase phase = Input.GetTouch(0).phase;
				return phase == TouchPhase.Moved || phase == TouchPhase.Stationary;
			}
			return Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0);
		}
	}

	public Vector3 CursorPosition
	{
		get { return ActiveTouch ? (Vector3)Input.GetTouch(0).position : Input.mousePosition; }
	}

	public Vector3 WorldCursorPosition
	{
		get
		{
			Vector3 position = Camera.main.ScreenToWorldPoint(CursorPosition);
			position.z = 0f;
			return position;
		}
	}

	public Vector2 DeltaPosition
	{
		get { return ActiveTouch ? Input.GetTouch(0).deltaPosition : (Vector2)(Input.mousePosition - m_lastMousePosition); }
	}

	public float TouchDeltaTime
	{
		get { return ActiveTouch ? Input.GetTouch(0).deltaTime : 0f; }
	}
}
