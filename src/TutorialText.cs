/*
 * Drives a collapsible tutorial panel whose four spring items slide vertically. Disable changes
 * the panel height by m_DisabledHeightDiff, shifts every target y by half of it and restarts a
 * one-second window. During that window Update springs the items toward their targets, then snaps
 * them exactly once. Events fill in the cat's name and description, collapse the panel after a
 * shot and expand it on help. Start must build the spring items before Enable, because Disable
 * iterates them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A struct, so updates must write through the array element (m_springItems[i]) to persist.
/// </summary>
public struct SpringItem
{
	public RectTransform rectTransform;
	public float target;
	public float velocity;
}

public class TutorialText : MonoBehaviour {
	public RectTransform m_Panel;
	public Button m_HelpButton;
	
	public Text m_CatNameText;
	public Text m_CatDescText;
	
	public AudioClip m_ButtonClick;
	
	public float m_DisabledHeightDiff = 1.0f;

	/// <summary>
	/// Start's Enable call immediately sets this to false.
	/// </summary>
	private bool m_disabled = true;

	private AudioSource m_audioSource;
	
	SpringItem[] m_springItems;
	
	private bool m_hasLocked;
	/// <summary>
	/// Countdown for the spring window. CloseEnough decrements it every frame, and Disable refills
	/// it.
	/// </summary>
	private float m_currRunTime;
	private float m_MaxRunTime = 1.0f;
	
	void OnDestroy()
	{
		Events.instance.RemoveListener<HelpRequested>(Help);
		Events.instance.RemoveListener<NewCatEvent>(NewCat);
		Events.instance.RemoveListener<CatapultFiredEvent>(CatFired);
	}
	// Use this for initialization
	void Start () {
		Events.instance.AddListener<HelpRequested>(Help);
		Events.instance.AddListener<NewCatEvent>(NewCat);
		Events.instance.AddListener<CatapultFiredEvent>(CatFired);
		m_springItems = new SpringItem[] 
		{
			CreateSpringItem(m_Panel),
			CreateSpringItem(m_CatNameText.rectTransform),
			CreateSpringItem(m_HelpButton.image.rectTransform),
			CreateSpringItem(m_CatDescText.rectTransform)
		};
		
		// Enable followed by Disable(true) nets zero target shift (+0.5 then -0.5 for a height
		// difference of 1) but sets the "?" label and hides the description.
		if (SceneManager.Instance.IsRetry)
		{
			// The panel is laid out collapsed, so it is expanded first and collapses only once.
			Enable();
			Disable(true);
		}
		else
		{
			Enable();
		}

		// Fetched here because Toggle needs it for the click sound.
		m_audioSource = GetComponent<AudioSource>();
	}
	
	SpringItem CreateSpringItem(RectTransform rectTransform)
	{
		SpringItem springItem = new SpringItem();
		
		springItem.rectTransform = rectTransform;
		// The starting target is the item's current layout y.
		springItem.target = rectTransform.anchoredPosition.y;
		springItem.velocity = 0.0f;
		
		return springItem;
	}
	
	// Update is called once per frame
	void Update () {
		
		bool update = false;
		// Springs items while the window runs, then snaps once on the first frame after it ends.
		if (!CloseEnough())
		{
			update = true;
			m_hasLocked = false;
		}
		else if (!m_hasLocked)
		{
			//for each item, set it to its target pos
			LockPositions();
		}
		
		if (update)
		{
			for (int i=0; i<m_springItems.Length; i++)
			{
				// anchoredPosition returns a copy, so the sprung value is assigned back
				// afterwards.
				Vector2 pos = m_springItems[i].rectTransform.anchoredPosition;
				Springy.Spring(ref pos.y, ref m_springItems[i].velocity, m_springItems[i].target, 0.6f, 4.0f * Mathf.PI, Time.deltaTime); 
				m_springItems[i].rectTransform.anchoredPosition = pos;
			}
		}
	}
	
	/// <summary>
	/// A timer rather than a distance test: it returns true once the countdown reaches zero and
	/// keeps decreasing after that.
	/// </summary>
	bool CloseEnough()
	{
		m_currRunTime -= Time.deltaTime;
		if(m_currRunTime <= 0.0f)
		{
			return true;
		}
		return false;
	}
	
	void LockPositions()
	{
		for (int i=0; i<m_springItems.Length; i++)
		{
			Vector2 pos = m_springItems[i].rectTransform.anchoredPosition;
			pos.y = m_springItems[i].target;
			m_springItems[i].rectTransform.anchoredPosition = pos;
		}
		
		m_hasLocked = true;
	}
	
	void Disable(bool disabling)
	{
		float heightModifier = m_DisabledHeightDiff;
		if (disabling)
		{
			heightModifier *= -1;
			Text buttonText = m_HelpButton.transform.GetChild(0).GetComponent<Text>();
			buttonText.text = "?";
		}
		else
		{
			Text buttonText = m_HelpButton.transform.GetChild(0).GetComponent<Text>();
			buttonText.text = "X";
		}

		m_disabled = disabling;
		m_CatDescText.enabled = !disabling;
		
		m_Panel.sizeDelta = new Vector2(m_Panel.rect.width, m_Panel.rect.height + heightModifier);
		
		for (int i=0; i<m_springItems.Length; i++)
		{
			// Every call shifts the targets again, so callers check m_disabled first to avoid
			// stacking offsets.
			m_springItems[i].target += heightModifier * 0.5f;	
		}
		
		m_hasLocked = false;
		m_currRunTime = m_MaxRunTime; //run for the max run time after touch
	}

	void Enable()
	{
		Disable (false);
	}

	public void Toggle()
	{
		// Plays the click at half volume, then flips the collapsed state.
		m_audioSource.PlayOneShot(m_ButtonClick, 0.5f);
		Disable(!m_disabled);
	}

	void NewCat(NewCatEvent e)
	{
		// The new cat's GameObject must carry a BaseCat component.
		BaseCat cat = e.NewCat.GetComponent<BaseCat>();
		
		m_CatNameText.text = cat.m_CatName;
		m_CatDescText.text = cat.m_CatDescription;
	}
	
	void CatFired(CatapultFiredEvent e)
	{
		//hide after shooting cat
		if (!m_disabled)
		{
			Disable(true);
		}
		
		//only show tutorial text if first level
		if (!SceneManager.Instance.IsRetry)
		{
			Enable ();
		}
	}
	
	void Help(HelpRequested e)
	{
		//show when help is requested
		if (m_disabled)
		{
			Enable();
		}
	}
}
