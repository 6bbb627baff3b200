/*
 * Switches the main menu between a play-button panel and a level-select panel with Go scale
 * tweens, plays button sounds, and loads levels through SceneManager. Opening level select hides
 * the play panel at once and grows the level panel; closing shrinks the level panel, and only
 * after that tween completes does the play panel grow back. Any ButtonClickEvent raised elsewhere
 * also plays the button sound here.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
	public AudioClip m_ButtonSound;
	public AudioClip m_StartSound;
	
	private AudioSource m_audioSource;
	
	public Canvas m_MainCanvas;
	
	public RectTransform m_LevelSelectPanel;
	public RectTransform m_PlayButtonPanel;
	
	private bool m_atLevelSelectScreen;
	
	private float m_springVelocity;
	
	private GoTween m_levelMenuTween;
	
	void OnDestroy(){
		Events.instance.RemoveListener<ButtonClickEvent>(buttonClickHandler);
	}
	
	/// <summary>
	/// The listener is added in Awake and removed in OnDestroy, so it lasts as long as this
	/// component; the initial scales start the menu on the play panel.
	/// </summary>
	void Awake () {
		m_audioSource = transform.GetComponent<AudioSource>();
		
		m_LevelSelectPanel.localScale = Vector3.zero;
		m_PlayButtonPanel.localScale = Vector3.one;
		m_atLevelSelectScreen = false;
		
		Events.instance.AddListener<ButtonClickEvent>(buttonClickHandler);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void ToggleLevelSelect(){
		if(m_atLevelSelectScreen){
			m_audioSource.PlayOneShot(m_ButtonSound, 0.5f);
		}else{
			m_audioSource.PlayOneShot(m_StartSound, 1f);
		}
		
		m_atLevelSelectScreen = !m_atLevelSelectScreen;
		
		// Removing the running tween first keeps a quick second toggle from fighting an unfinished
		// one over the same panel's scale.
		Go.removeTween(m_levelMenuTween);
		m_levelMenuTween = null;
		if(m_atLevelSelectScreen){
			//open level select, close play
			m_PlayButtonPanel.localScale = Vector3.zero;
			m_levelMenuTween = new GoTween(m_LevelSelectPanel, 0.3f, new GoTweenConfig().scale(Vector3.one, false));
			m_levelMenuTween.easeType = GoEaseType.BackOut;
			m_levelMenuTween.setOnCompleteHandler(c => {transitionCompleteHandler(true);});
			Go.addTween(m_levelMenuTween);
			m_levelMenuTween.play();
		}else{
			//open play, close level select
			m_levelMenuTween = new GoTween(m_LevelSelectPanel, 0.3f, new GoTweenConfig().scale(Vector3.zero, false));
			m_levelMenuTween.easeType = GoEaseType.BackIn;
			m_levelMenuTween.setOnCompleteHandler(c => {transitionCompleteHandler(false);});
			Go.addTween(m_levelMenuTween);
			m_levelMenuTween.play();
		}
	}
	
	public void LoadMap(int id){
		m_audioSource.PlayOneShot(m_ButtonSound, 0.5f);
		SceneManager.Instance.LoadLevel(id);
	}
	
	private void buttonClickHandler(ButtonClickEvent e){
		m_audioSource.PlayOneShot(m_ButtonSound, 0.5f);
	}
	
	void transitionCompleteHandler(bool tranIn){
		Go.removeTween(m_levelMenuTween);
		if(tranIn){
			//we're good for now, leave it at level select
		}else{
			//the transition screen out to main menu finished, so reopen play button
			Go.removeTween(m_levelMenuTween);
			m_levelMenuTween = null;
			// This is the second step of the close sequence, started only after the level panel
			// has finished shrinking.
			m_levelMenuTween = new GoTween(m_PlayButtonPanel, 0.3f, new GoTweenConfig().scale(Vector3.one, false));
			m_levelMenuTween.easeType = GoEaseType.BackOut;
			Go.addTween(m_levelMenuTween);
			m_levelMenuTween.play();
		}
	}
}
