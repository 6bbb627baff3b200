/*
 * Runs one level. It builds a queue of cats from template indices and feeds them one at a time to
 * the launch point through QueueManager. A small state machine is driven by fire, contact and stop
 * events. The game ends when the BoxGoal is completed or when the last cat stops. After a wait it
 * logs the result once and raises GameCompletedEvent with the box score and a bonus that shrinks
 * by 1000 per shot.
 */
using System.Collections.Generic;
using UnityEngine;
[RequireComponent(typeof(QueueManager))]
[RequireComponent(typeof(BoxGoal))]
public class GameManager : MonoBehaviour
{
    public enum GameStates
    {
        ReadyToFire,
        CatInFlight,
        CatMadeContact,
        GameOver
    }

    public bool singleSupCat = true;

    /// <summary>
    /// Index into m_CatQueue of the cat currently in play. Reaching m_CatQueue.Length means no cats
    /// remain.
    /// </summary>
    private int m_currCatIndex = 0;

    public Transform launchPosn;
    public GameObject[] m_CatTemplates;
    /// <summary>
    /// Each entry is an index into m_CatTemplates, in launch order.
    /// </summary>
    public int[] m_CatQueue;
    public AudioClip m_ButtonClick;

    private GameStates m_gameState;
    public float m_GameCompletedWaitTime = 2f;
    public bool goal = false;
    private Transform menu;
    private Transform reset;
    private float m_timeSinceGameComplete;
    private BoxGoal m_boxGoal;
    private QueueManager m_queueManager;
    private bool firstLoad = true;

    private bool logged = false;
    private int bonusScore;


    private void OnDestroy()
    {
        Events.instance.RemoveListener<CatapultFiredEvent>(CatFired);
        Events.instance.RemoveListener<CatMadeFirstContactEvent>(CatMadeContact);
        Events.instance.RemoveListener<CatStoppedMovingEvent>(CatStopped);
    }

    private void Start()
    {
        Application.targetFrameRate = 60;

        m_queueManager = gameObject.GetComponent<QueueManager>();
        m_boxGoal = gameObject.GetComponent<BoxGoal>();   

        #region EVENTS

        Events.instance.AddListener<CatapultFiredEvent>(CatFired);
        Events.instance.AddListener<CatMadeFirstContactEvent>(CatMadeContact);
        Events.instance.AddListener<CatStoppedMovingEvent>(CatStopped);

        #endregion 
        // The bonus starts at 1000 per queued cat and loses 1000 per shot, so 3 cats fired twice
        // leaves 1000.
        bonusScore = m_CatQueue.Length * 1000;
        //build queue
        Vector2 nextPosn = m_queueManager.catQueue.position;
        for (int i = 0; i < m_CatQueue.Length; i++)
        {
            GameObject cat = Instantiate(m_CatTemplates[m_CatQueue[i]], nextPosn, Quaternion.identity) as GameObject;

            // Each cat is placed left of the previous one by its sprite's extents magnitude plus
            // extraSpace. A magnitude of 1.2 with extraSpace 0.5 moves the next cat 1.7 units
            // left.
            float spriteWidth = cat.GetComponent<SpriteRenderer>().bounds.extents.magnitude + m_queueManager.extraSpace;
            nextPosn = new Vector2(nextPosn.x - spriteWidth, nextPosn.y);
            m_queueManager.remainingCats.Add(cat);
        }
    }

    private void Update()
    {
        // The first cat is sent to launch on the first frame, after Start has filled the queue.
        if (firstLoad)
        {
            LoadNextCat();
            firstLoad = false;
        }

        // This is the score reported when the level has no BoxGoal.
        int boxScore = 1000000;
        if (m_boxGoal != null && m_boxGoal.GoalCompleted)
        {
            m_gameState = GameStates.GameOver;
        }

        if (m_gameState == GameStates.GameOver)
        {
            m_timeSinceGameComplete += Time.deltaTime;
            // The wait uses scaled time. Logging is guarded so it happens once, while
            // GameCompletedEvent is raised on every frame after the wait.
            if (m_timeSinceGameComplete >= m_GameCompletedWaitTime)
            {
                //Check goal only if goal exists
                if (m_boxGoal != null)
                {
                    boxScore = m_boxGoal.score;
                    goal = m_boxGoal.GoalCompleted;
                }

                if (!logged)
                {
                    logged = true;
                    EventLogger.instance.LogEvent(new LevelCompletedLogEvent(goal, boxScore, m_boxGoal.numBoxes, m_boxGoal.boxGoal));
                }
                Events.instance.Raise(new GameCompletedEvent(goal, boxScore, bonusScore));
            }
        }        
    }

    private void CatFired(CatapultFiredEvent e)
    {
        m_gameState = GameStates.CatInFlight;
        bonusScore -= 1000;
    }

    private void CatMadeContact(CatMadeFirstContactEvent e)
    {
        // Contacts while waiting to fire or after game over are ignored. Otherwise the camera is
        // freed, the index advances and the next cat, if any, is loaded.
        if (m_gameState != GameStates.ReadyToFire && m_gameState != GameStates.GameOver)
        {
            m_gameState = GameStates.CatMadeContact;
            Events.instance.Raise(new FreeCameraEvent(true));

            m_currCatIndex += 1;
            if (m_currCatIndex < m_CatQueue.Length)
            {
                LoadNextCat();
            }
        }
    }

    private void CatStopped(CatStoppedMovingEvent e)
    {
        // A stop ends the game only once contacts have advanced the index past the end of the
        // queue.
        if (m_gameState != GameStates.ReadyToFire && m_currCatIndex >= m_CatQueue.Length)
        {
            m_gameState = GameStates.GameOver;
            m_timeSinceGameComplete = 0;
        }
    }

    private void LoadNextCat()
    {
        if (m_gameState != GameStates.GameOver)
        {
            m_gameState = GameStates.ReadyToFire;

            // Each cat behind the front one is sent to the position of the cat ahead of it. The
            // front cat is then removed from the list and moved to the launch point.
            for (int i = m_queueManager.remainingCats.Count - 1; i > 0; i--)
            {
                if (i != 0)
                {
                    m_queueManager.MoveCat(m_queueManager.remainingCats[i], m_queueManager.remainingCats[i - 1].transform.position);
                }
            }

            GameObject launchingCat = m_queueManager.remainingCats[0];

            m_queueManager.remainingCats.Remove(m_queueManager.remainingCats[0]);
            MoveCatToLaunch(launchingCat);

            //default fire count
            int fireCount = 1;
						SuperPositionCat superCat = launchingCat.GetComponent<SuperPositionCat>();
            // A superposition cat gets its own fire count only when singleSupCat is off; otherwise
            // it gets one shot.
            if(superCat != null && !singleSupCat)
            {
            fireCount = superCat.FireCount;
            }
            Events.instance.Raise(new NewCatEvent(launchingCat, fireCount));

        }
    }

    public void SetGameOver()
    {
        m_gameState = GameStates.GameOver;
        m_timeSinceGameComplete = 0;
    }

    private void MoveCatToLaunch(GameObject Cat)
    {
        m_queueManager.CatToLaunch(Cat, launchPosn.position);
        Cat.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Cat.transform.rotation = Quaternion.identity;
    }
}
