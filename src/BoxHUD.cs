using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// HUD for score, box goal and the springy options panel; also routes win/loss screen buttons to
/// retry, main menu or next level.
/// </summary>
[RequireComponent(typeof (AudioSource))]
public class BoxHUD : MonoBehaviour
{
	//Canvas is an object that scales based on screen resolution
	//We separate out the canvas portion when possible
	//Whatever goes in the 'Heads Up Display'
	public GameObject m_OptionsPanel; //Handle on the Options Panel object
	public GameObject m_ExceptionObject;
	public AudioClip m_ButtonClick;
	
	public Text m_ScoreText;
	public Text m_GoalText;
	
	/// <summary>
	/// Anchor-max y the options panel springs to when open, in normalized canvas units.
	/// </summary>
	private float m_openTarget = 0.425f;
	private float m_closedTarget = 0.12f;
	
	Animator ScoreAnimator;
	Animator BoxAnimator;
	
	private int m_boxGoal;
	
	private bool m_optionsMenuHidden = true; //is the options menu hidden or not
	private bool m_gameOver;
	
	private AudioSource m_audioSource;
	private EventSystem m_eventSystem;
	
	private RectTransform m_optionsPanelRect;
	private float m_optionsVelocity;
	private float m_optionsTarget;
	
	private Vector3 _touchedPos; //FOR CLICKING OUTSIDE OPTIONS MENU
	
	void OnDestroy () {
		Events.instance.RemoveListener<OptionsMenuToggleEvent>(OptionsMenuToggleListener);
		Events.instance.RemoveListener<GameCompletedEvent>(GameCompleted);
		Events.instance.RemoveListener<WinLossScreenButtonEvent>(ButtonPressed);
		Events.instance.RemoveListener<OptionsMenuToggleEvent>(OptionsMenuToggleListener);
	}
	
	void Start () {
		Events.instance.AddListener<OptionsMenuToggleEvent>(OptionsMenuToggleListener);
		Events.instance.AddListener<GameCompletedEvent>(GameCompleted);
		Events.instance.AddListener<WinLossScreenButtonEvent>(ButtonPressed);
		Events.instance.AddListener<OptionsMenuToggleEvent>(OptionsMenuToggleListener);
		
		BoxAnimator = m_GoalText.GetComponent<Animator>();
		ScoreAnimator = m_ScoreText.GetComponent<Animator>();
		m_audioSource = transform.GetComponent<AudioSource>();
		
		m_optionsPanelRect = m_OptionsPanel.GetComponent<RectTransform>();
		
		// The closed height is read from the panel's anchorMin.y, so the panel starts collapsed to
		// zero height whatever the scene sets for anchorMax.
		m_closedTarget = m_optionsPanelRect.anchorMin.y; // slightly hardcoded but reading where the recttransform starts as closed MINUS its size
		m_optionsTarget = m_closedTarget;
		m_optionsMenuHidden = true;
		// Collapse the panel immediately so the first frames don't spring from the editor layout.
		Vector2 scale = m_optionsPanelRect.anchorMax;
		scale.y = m_closedTarget;
		m_optionsPanelRect.anchorMax = scale;
		
		// The event system is only looked up when there is an exception object, since only that
		// check in touchedOutsideRect uses it.
		if(m_ExceptionObject){
			m_eventSystem = FindObjectOfType<EventSystem>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		//Touched outside window to close options menu
		if(!m_optionsMenuHidden && input_received() && touchedOutsideRect(_touchedPos, m_optionsPanelRect)){
			// OptionsToggle flips the state, so here it closes the open panel.
			OptionsToggle();
		}
		
		//bounce open / closed options menu
		Vector2 currScale = m_optionsPanelRect.anchorMax;
		// Damped spring on anchorMax.y toward the target; 6π is three full oscillations' angular
		// frequency per second, and damping 0.7 gives a slight overshoot bounce.
		Springy.Spring(ref currScale.y, ref m_optionsVelocity, m_optionsTarget, 0.7f, 6.0f * Mathf.PI, Time.deltaTime);
		m_optionsPanelRect.anchorMax = currScale;
	}
	
	private void OptionsMenuToggleListener(OptionsMenuToggleEvent e){
		// The click plays only when opening; closing through this event is silent.
		if(m_optionsMenuHidden == true){ //if it was hidden but now it is shown
			m_audioSource.PlayOneShot(m_ButtonClick, 0.5f);
		}
		SetOptionsMenuActive(e.SetActive);
	}
	
	private void SetOptionsMenuActive(bool setActive){
		if(setActive){
			m_optionsTarget = m_openTarget;
		} else {
			m_optionsTarget = m_closedTarget;
		}
		
		m_optionsMenuHidden = !setActive;
	}
	
	/// <summary>
	/// Toggles the panel, except after the game ends, when it can only close.
	/// </summary>
	public void OptionsToggle () {
		//If options were turned on while game is paused, calling SetOptionsMenuActive would cause player to be unable to move in pause menu
		//because the time will still be frozen, so if time is stopped, then resume it
		if(Time.timeScale == 0f){
			Events.instance.Raise(new TimeChange(TimeChange.TimeEffects.Resume));
			Events.instance.Raise(new TimeResumedEvent());
		}
		
		m_audioSource.PlayOneShot(m_ButtonClick, 0.5f);
		
		if(m_gameOver == false){
			// Passing the hidden flag opens a hidden panel and closes a shown one.
			SetOptionsMenuActive(m_optionsMenuHidden);
		}else{
			SetOptionsMenuActive(false);
		}
	}
	
	public void GameCompleted (GameCompletedEvent e) {
		//No more options when the game is completed.
		m_gameOver = true;
		SetOptionsMenuActive(false);
	}
	
	private void ButtonPressed(WinLossScreenButtonEvent e){
		switch(e.Pressed){
			case WinLossScreenButtonEvent.ButtonPressed.Retry: 
				Reset();
				break;
			case WinLossScreenButtonEvent.ButtonPressed.MainMenu: 
				MainMenu();
				break;
			case WinLossScreenButtonEvent.ButtonPressed.NextLevel:
				NextLevel();
				break;
		}
	}
	
	public void NextLevel () {
		m_audioSource.PlayOneShot(m_ButtonClick, 0.5f);
		// Next level index is current + 1; nothing loads when the current scene is already the
		// last in the build.
		int nextLevel = Application.loadedLevel+1;
		if(Application.levelCount-1 >= nextLevel){
			//we add one because you're loading the NEXT level, not the CURRENT one.
			SceneManager.Instance.LoadLevel(nextLevel);
		}
	}
	
	public void Reset () {
		m_audioSource.PlayOneShot(m_ButtonClick, 0.5f);
		
		SceneManager.Instance.RetryLevel();
	}
	
	public void MainMenu () {
		m_audioSource.PlayOneShot(m_ButtonClick, 0.5f);
		
		// Scene index 1 is used as the main menu.
		SceneManager.Instance.LoadLevel(1);
	}
	
	/// <summary>
	/// Sets the goal shown as "broken/goal", e.g. 0/12; must run before BoxBroken or the goal shows
	/// 0.
	/// </summary>
	public void SetGoal(int boxGoal){
		m_boxGoal = boxGoal;
		m_GoalText.text = string.Format("0/{0}", boxGoal);
	}
	
	public void ObjectBroken(int score){
		m_ScoreText.text = string.Format("{0}: {1}", TranslationManager.instance.Translate("score"), score);
		
		if(ScoreAnimator != null){
			ScoreAnimator.SetTrigger("ScoreChanged");
		}	
	}
	
	public void BoxBroken (int numBoxes, int score) {
		m_GoalText.text = string.Format("{0}/{1}", numBoxes, m_boxGoal);
		m_ScoreText.text = string.Format("{0}: {1}", TranslationManager.instance.Translate("score"), score);	
		
		//LEGACY
		if(ScoreAnimator != null){
			ScoreAnimator.SetTrigger("ScoreChanged");
		}
		
		//LEGACY
		if(BoxAnimator != null){
			BoxAnimator.SetTrigger("ScoreChanged");
		}
	}
	
	/// <summary>
	/// Stores the position of the first new click or touch in _touchedPos; mouse takes priority
	/// over touches.
	/// </summary>
	private bool input_received(){ //CLICKING OUTSIDE WINDOWS					
		if(Input.GetMouseButtonDown(0)){ //if mouse clicked
			_touchedPos = Input.mousePosition;					
			return true;
		}
		
		for(int i = 0; i < Input.touchCount; i++){ //check, and go through touches
			Touch touch = Input.GetTouch(i);
			if(touch.phase == TouchPhase.Began){ //if finger has started to touch screen
				_touchedPos = Input.GetTouch(i).position;	
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Tests against the rect's world-space center plus half its size, which matches screen pixels
	/// only for a screen-space overlay canvas. Points on the edge count as outside.
	/// </summary>
	protected bool touchedOutsideRect(Vector3 screenPos, RectTransform rt){
		float px = rt.position.x;
		float py = rt.position.y;
										
		float width = rt.rect.width/2;
		float height = rt.rect.height/2;
		
		//if screenPos within any bound, return FALSE meaning no button panel toggle should occur
		//if screenPos is not within any bounds, return TRUE, meaning button panel toggle will close window
		if(screenPos.x < px + width && screenPos.x > px - width){ //inside x bounds
			if(screenPos.y < py + height && screenPos.y > py - height){ //inside y bounds
				return false;
			}
		}
		// A tap on the exception object (read as the event system's selected object) is treated as
		// inside, so its button can act without also closing the panel.
		if(m_ExceptionObject != null && m_eventSystem.currentSelectedGameObject == m_ExceptionObject){
			return(false);
		}
		return true;
	}
}
