/*
 * Tallies the player's score and broken-box count from global events, reports both to the HUD, and
 * ends the game through the sibling GameManager once every KittenBox present at start has been
 * destroyed. Listeners registered in Start are removed in OnDestroy, so a destroyed goal no longer
 * receives events.
 */
using UnityEngine;
using CherryEvents;
using RobbyEvents;

[RequireComponent(typeof(GameManager))]
public class BoxGoal : MonoBehaviour
{
    public BoxHUD m_BoxHUD;
    
    [System.NonSerialized]
    public bool GoalCompleted = false;

	[System.NonSerialized]
    public int score = 0;
    [System.NonSerialized]
    public int bonusScore = 0;
    
    [System.NonSerialized]
    public int boxGoal = 0;
    [System.NonSerialized]
    public int numBoxes = 0;

    bool m_gameOver;


    void Start ()
    {
        Events.instance.AddListener<BoxDestroyed> (UpdateScore);
        Events.instance.AddListener<ObjectDestroyed>(ObjectPoints);
        Events.instance.AddListener<GameCompletedEvent>(AdjustPoints);
        
        // Counted once in Start, so boxes created later are not part of the goal.
        boxGoal = FindObjectsOfType<KittenBox>().Length;
        
        m_BoxHUD.SetGoal(boxGoal);
        // A zero-point event runs ObjectPoints, so the HUD shows the starting score before
        // anything breaks.
        Events.instance.Raise(new ObjectDestroyed(0));
	}
    
    void OnDestroy ()
    {
	    Events.instance.RemoveListener<BoxDestroyed>(UpdateScore);
	    Events.instance.RemoveListener<ObjectDestroyed>(ObjectPoints);
        Events.instance.RemoveListener<GameCompletedEvent>(AdjustPoints);
    }

    void ObjectPoints (ObjectDestroyed e)
    {
        score += e.Score;
        m_BoxHUD.ObjectBroken(score);
    }

    void UpdateScore (BoxDestroyed e)
    {
        score += e.Score;
        numBoxes++;

        m_BoxHUD.BoxBroken (numBoxes, score);
        
        // With a goal of 3, the third destroyed box sets GoalCompleted and calls SetGameOver, and
        // any later box calls it again.
        if (numBoxes >= boxGoal)
        {
            GoalCompleted = true;
            
            GameManager gManager = gameObject.GetComponent<GameManager> ();
            gManager.SetGameOver();
        }
    }

    void AdjustPoints (GameCompletedEvent e)
    {
        // The flag lets only the first GameCompletedEvent refresh the HUD.
        if (!m_gameOver)
        {
            m_BoxHUD.ObjectBroken(score);
            m_gameOver = true;
        }
    }

    public int SetBonus
    {
        set
        {
            bonusScore = value;
        }
    }

}
