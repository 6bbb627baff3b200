/*
 * Shows an end-of-level panel that springs from scale zero to one once GameCompletedEvent arrives.
 * A win displays the score, bonus and total, while a loss shows a random translated tip. The win
 * or loss sound plays only once. The next-level button is greyed out when the current scene is the
 * last one in the build. Start preloads seven translated tips, and the public button handlers
 * forward the choice as a WinLossScreenButtonEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WinLossScreen : MonoBehaviour
{
	//Win/loss message
	public Text m_WinLossText;
	public Text m_ScoreText;
	public Text m_BonusScoreText;
	public Text m_TotalScoreText;
	public Text m_InfoText;
	
	public Button m_NextLevelButton;
	
	public AudioClip loseSound;
	public AudioClip winSound;
	public AudioClip buttonSound;

	public RectTransform m_panel;
	public Image m_blackoutImage;
	
	private AudioSource m_audioSource;
	/// <summary>
	/// Spring state for the panel scale; the target stays zero until the game completes.
	/// </summary>
	private Vector3 m_scaleVelocity;
	private Vector3 m_scaleTarget;
	
	private bool m_gameOver;
	/// <summary>
	/// Guards against a repeated GameCompletedEvent replaying the sound or re-rolling the tip.
	/// </summary>
	private bool soundPlayed;
	
	private List<string> m_endGameMessages = new List<string>();
	private bool infoTextSet;
	
	void OnDestroy()
	{
		Events.instance.RemoveListener<GameCompletedEvent>(GameCompleted);
	}
	
	// Use this for initialization
	void Start () {
		Events.instance.AddListener<GameCompletedEvent>(GameCompleted);
		m_audioSource = GetComponent<AudioSource>();
		
		// Starts hidden, with the blackout off and the panel at zero scale.
		m_blackoutImage.enabled = false;
		m_scaleTarget = Vector3.zero;
		m_panel.localScale = Vector3.zero;
		
		m_endGameMessages.Add(TranslationManager.instance.Translate("end-game-message-0"));
		m_endGameMessages.Add(TranslationManager.instance.Translate("end-game-message-1"));
		m_endGameMessages.Add(TranslationManager.instance.Translate("end-game-message-2"));
		m_endGameMessages.Add(TranslationManager.instance.Translate("end-game-message-3"));
		m_endGameMessages.Add(TranslationManager.instance.Translate("end-game-message-4"));
		m_endGameMessages.Add(TranslationManager.instance.Translate("end-game-message-5"));
		m_endGameMessages.Add(TranslationManager.instance.Translate("end-game-message-6"));

	}
	
	void Update()
	{
		// Springing starts only after game over, so the panel stays invisible until then.
		if (m_gameOver)
		{
			Vector3 curScale = m_panel.localScale;
			
			//animate scale of panel
			Springy.Spring(ref curScale, ref m_scaleVelocity, m_scaleTarget, 0.6f, 4.0f * Mathf.PI, Time.deltaTime);
			m_panel.localScale = curScale;
		}
	}
	
	void GameCompleted(GameCompletedEvent e)
	{
		m_gameOver = true;
		// Both the GameObject and the component are turned on, since either could keep the image
		// hidden.
		m_blackoutImage.gameObject.SetActive(true);
		m_blackoutImage.enabled = true;
		
		m_scaleTarget = Vector3.one;
		
		// Re-enabled on every call; it may be disabled again by the last-level check below.
		m_NextLevelButton.interactable = true;
		
		if (e.GameWon)
		{
			m_WinLossText.text = TranslationManager.instance.Translate("you-win");
			m_InfoText.enabled = false;
			
			m_ScoreText.text = string.Format("{0}: {1}", TranslationManager.instance.Translate("score"), e.Score.ToString());
			m_ScoreText.enabled = true;
			
			// A BonusScore of 3000 displays as "1000 x 3".
			m_BonusScoreText.text = string.Format("+ {0}: 1000 x {1}", TranslationManager.instance.Translate("cat-bonus"), (e.BonusScore / 1000).ToString());
			m_BonusScoreText.enabled = true;
			
			// The total adds both values, e.g. 4200 + 3000 gives 7200.
			m_TotalScoreText.text = string.Format("{0}: {1}", TranslationManager.instance.Translate("total-score"), (e.Score + e.BonusScore).ToString());
			m_TotalScoreText.enabled = true;
			
			if (!soundPlayed)
			{
				GetComponent<AudioSource>().PlayOneShot(winSound, 0.5f);
				soundPlayed = true;
			}
		}
		else
		{
			m_WinLossText.text = TranslationManager.instance.Translate("try-again");
			m_ScoreText.enabled = false;
			m_BonusScoreText.enabled = false;
			m_TotalScoreText.enabled = false;
			
			if (!infoTextSet)
			{
				// Random.Range with int arguments excludes the upper bound, so any of the seven
				// tips can be picked.
				m_InfoText.text = TranslationManager.instance.Translate("tip") + ": " + m_endGameMessages[Random.Range(0, m_endGameMessages.Count)];
				infoTextSet = true;
			}
			
			if (!soundPlayed)
			{
				m_audioSource.PlayOneShot(loseSound, 0.5f);
				soundPlayed = true;
			}
		}
		
		//disable next level button if no more levels
		{
			// Build indices run from 0 to levelCount - 1; with 5 levels and index 4 loaded, next
			// is 5 and the button is disabled.
			int nextLevel = Application.loadedLevel + 1;
			
			if ((Application.levelCount - 1) < nextLevel)
			{
				//disable next level
				m_NextLevelButton.interactable = false;
				m_NextLevelButton.image.color = Color.grey;
			}
		}
	}
	
	public void NextLevel()
	{
		ButtonPressed(WinLossScreenButtonEvent.ButtonPressed.NextLevel);
	}
	
	public void MainMenu()
	{
		ButtonPressed(WinLossScreenButtonEvent.ButtonPressed.MainMenu);
	}
	
	public void Retry()
	{
		ButtonPressed(WinLossScreenButtonEvent.ButtonPressed.Retry);
	}
	
	/// <summary>
	/// Shared by the public button handlers so each press raises a single event carrying its
	/// choice.
	/// </summary>
	void ButtonPressed(WinLossScreenButtonEvent.ButtonPressed pressed) 
	{
		Events.instance.Raise(new WinLossScreenButtonEvent(pressed));
	}
}
