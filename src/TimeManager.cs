/*
 * Controls Time.timeScale from TimeChange events. Pause stops time, Slow sets slowAmount, and
 * Resume restores 1 and clears both flags. Firing a cat slows time to inAirSlow, and its first
 * contact restores normal speed, without touching the pause or slow flags.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour
{
    public float slowAmount = 0.5f;
    public float inAirSlow = 0.8f;
    public  float maxPauseTime = 4f;
    private bool timePaused = false;
    private bool timeSlowed = false;
    private float timePausedLength = 0f;

    void Update()
    {
        if(timePaused)
        {
            // Unscaled time is needed because scaled time does not advance at timeScale 0. After
            // maxPauseTime seconds the pause ends by itself.
            timePausedLength += Time.unscaledDeltaTime;
            if(timePausedLength > maxPauseTime)
            {
                Events.instance.Raise(new TimeResumedEvent());
                ChangeTimeScale(new TimeChange(TimeChange.TimeEffects.Resume));
                timePausedLength = 0;
            }
        }
    }

    void Start()
    {
        Events.instance.AddListener<TimeChange>(ChangeTimeScale);
        Events.instance.AddListener<CatapultFiredEvent>(CatFired);
        Events.instance.AddListener<CatMadeFirstContactEvent>(CatMadeContact);
    }

    void OnDestroy()
    {
        Events.instance.RemoveListener<TimeChange>(ChangeTimeScale);
        Events.instance.RemoveListener<CatapultFiredEvent>(CatFired);
        Events.instance.RemoveListener<CatMadeFirstContactEvent>(CatMadeContact);
    }

    private void ChangeTimeScale(TimeChange e)
    {
        // A second Pause or Slow while one is already active is ignored, so a repeated Pause does
        // not restart the timer.
        if(!timePaused && e.timeChange == TimeChange.TimeEffects.Pause)
        {
            timePaused = true;
            timePausedLength = 0;

            Time.timeScale = 0;
        }
        else if(!timeSlowed && e.timeChange == TimeChange.TimeEffects.Slow)
        {
            timeSlowed = true;

            Time.timeScale = slowAmount;
        }
        else if(e.timeChange == TimeChange.TimeEffects.Resume)
        {
            timePaused = false;
            timeSlowed = false;

            Time.timeScale = 1f;
        }
    }

    private void CatFired(CatapultFiredEvent e)
    {
        Time.timeScale = inAirSlow;
    }

    private void CatMadeContact(CatMadeFirstContactEvent e)
    {
        Time.timeScale = 1f;
    }
}
