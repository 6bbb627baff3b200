/*
 * Keeps one persistent scene loader across level loads, and later copies destroy themselves. The
 * kept copy plays optional in and out transitions and reopens the level select on later returns to
 * scene 0. It also logs each map load and flushes the event log to a file on Windows. LoadLevel
 * goes through the out transition when transitions are enabled, while RetryLevel reloads directly
 * and marks the load as a retry.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour
{
    private static SceneManager instance;

	public bool m_useTransitions; 

    public SceneTransition m_TransitionIn;
    public SceneTransition m_TransitionOut;
    public string[] m_Levels;

    private bool m_isRetry;
    private int m_loadedLevel;

	/// <summary>
	/// This is appended straight to Application.dataPath, so it carries its own leading separator.
	/// </summary>
	private string logFileName = @"\quantum-cats_log.txt";

    public bool IsRetry
    {
        get { return m_isRetry; }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            instance = this;
        }

        m_loadedLevel = Application.loadedLevel;
        m_isRetry = false;
        DontDestroyOnLoad(this.gameObject);
    }

    public static SceneManager Instance
    {
        get { return instance; }
    }

    public void OnLevelWasLoaded(int level)
    {
        //Destroy extra copies
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            //Establish first copy as the one in DontDestroyonload
            instance = this;
        }

        if (level != 0)
        {
            if (m_useTransitions)
            {
                SceneTransition t = Instantiate(m_TransitionIn) as SceneTransition;
                t.TransitionIn = true;
                t.SetCallback(TransitionCompleteCallback);
            }

        }
        else
        {
            MainMenu mm = FindObjectOfType<MainMenu>();
            if (mm != null)
            {
                // On the very first menu load the flag is just cleared. On later returns the level
                // select is opened.
                if (TranslationManager.instance.first_load)
                {
                    TranslationManager.instance.first_load = false;
                    
                }
                else
                {
                    mm.ToggleLevelSelect();
                }
            }
        }

		EventLogger.instance.LogEvent (new LoadMapLogEvent (Application.loadedLevelName));
			
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) {
			string path = Application.dataPath + logFileName;
				// Append mode, so each load adds only events not yet written.
				EventLogger.instance.OutputLogfile (path, false);
		}

		TranslationManager.instance.UpdateStrings();

    }

    public void LoadLevel(int level)
    {
        Debug.Log("loading: " + level.ToString());
        m_loadedLevel = level;
        m_isRetry = false;

		// With transitions on, the level loads in TransitionCompleteCallback once the out
		// transition finishes, using the m_loadedLevel set above.
		if (!m_useTransitions) {
			Application.LoadLevel(level);
		} else {
			SceneTransition t = Instantiate(m_TransitionOut) as SceneTransition;
			t.TransitionIn = false;
			t.SetCallback(TransitionCompleteCallback);
		}
    }

    public void RetryLevel()
    {
        // Reloads the last requested level without a transition.
        m_isRetry = true;
        Application.LoadLevel(m_loadedLevel);
    }

    void TransitionCompleteCallback(bool wasTransitionIn)
    {
        if (wasTransitionIn)
        {
            //Nothing to do here
        }
        else
        {
            Application.LoadLevel(m_loadedLevel);
        }
    }
}
