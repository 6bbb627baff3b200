using UnityEngine;

public class FPSHUD : MonoBehaviour {
    public UnityEngine.UI.Text m_FPSText;
    public UnityEngine.UI.Text m_LowFPSText;
    public UnityEngine.UI.Text m_AverageFPSText;

	//These colors indicate the FPS of the game in game
    public Color m_NormalColor = Color.green;
    public Color m_WarningColor = Color.yellow;
    public Color m_ProblemColor = Color.red;
	
	//Update interval for the clock that measures FPS
    public float m_UpdateInterval = 0.5f;

    private float m_accumulatedTime;
    private int m_intervalFrameCount;
    private float m_timeLeft;

    private float m_lowestFPS;
    private int m_numberOfMeasurements;
    private float m_aggregateFPS;
	
    private bool m_hudEnabled = true;
	
    void Start()
    {
        m_timeLeft = m_UpdateInterval;
        // Start value high enough that the first qualifying reading replaces it.
        m_lowestFPS = 1000f;
		//Since we default to having the FPS HUD on, call ToggleEnabled to turn it off
		ToggleEnabled();
    }

    void Update()
    {
        //If we are paused or have the HUD disabled, do not measure FPS, as it will just get screwed up
        if (Time.timeScale > 0f && m_hudEnabled)
        {
            m_timeLeft -= Time.deltaTime;
            // Adds this frame's instantaneous FPS (1/deltaTime, scaled by timeScale); averaging
            // over the interval's frames gives currFPS.
            m_accumulatedTime += Time.timeScale / Time.deltaTime;
            ++m_intervalFrameCount;

            if (m_timeLeft <= 0.0)
            {
                float currFPS = m_accumulatedTime / m_intervalFrameCount;
				//We don't check the score until more than 50 frames are measured, as we need this to be a more real answer
                if (currFPS < m_lowestFPS && m_numberOfMeasurements > 50)
                {
                    m_lowestFPS = currFPS;
                    m_LowFPSText.text = string.Format("Low:\t\t\t{0:F2} FPS", currFPS);
                    m_LowFPSText.color = GetTextColor(currFPS);
                }
				
                m_FPSText.text = string.Format("Current:\t{0:F2} FPS", currFPS);
                m_FPSText.color = GetTextColor(currFPS);
				
                ++m_numberOfMeasurements;
                m_aggregateFPS += currFPS;
                float avgFPS = m_aggregateFPS / m_numberOfMeasurements;
				
                m_AverageFPSText.text = string.Format("Average:\t{0:F2} FPS", avgFPS);
                m_AverageFPSText.color = GetTextColor(avgFPS);

                m_timeLeft = m_UpdateInterval;
                m_accumulatedTime = 0.0f;
                m_intervalFrameCount = 0;
            }
        }
    }
	
	/**
	 * Gets the color to display based on the FPS of the game
	 * The faster the game, the greener it is, if it's really slow, then display yellow, and if it's slower, display red
	 * 
	 * @param fps - (float) the fps of the game
	 * @return - (Color) a color to display in the HUD for the FPS
	 */
    Color GetTextColor(float fps)
    {
        // Over 50 FPS is normal, over 30 warning, 30 or below problem.
        if (fps > 50f)
            return m_NormalColor;
        if (fps > 30f)
            return m_WarningColor;
        return m_ProblemColor;
    }
	
	/**
	 * Turns off and on the FPS HUD in the game
	 */
    public void ToggleEnabled()
    {
        // Each text's active state is flipped separately from the flag, so all must start active
        // to stay in step with it.
        m_hudEnabled = !m_hudEnabled;
        m_FPSText.gameObject.SetActive(!m_FPSText.gameObject.activeSelf);
        m_LowFPSText.gameObject.SetActive(!m_LowFPSText.gameObject.activeSelf);
        m_AverageFPSText.gameObject.SetActive(!m_AverageFPSText.gameObject.activeSelf);
		//Pass in an OptionsMenuToggleEvent as that is what in game buttons display
        Events.instance.Raise(new OptionsMenuToggleEvent(false));
    }
}
