/*
 * Tracks the level score and the count of cat boxes from game events, and decides when the goal is
 * met. Cats landing in boxes add points and count toward boxGoal, destroyed objects add points
 * only, and the game-completed event folds in any bonus. Listeners are added in Start and removed
 * in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreGoal : MonoBehaviour {
    [System.NonSerialized] public bool GoalCompleted = false;
    [System.NonSerialized] public int score = 0;
    public Text scoreText;
    private Animator ScoreAnimator;
    [System.NonSerialized] public int bonusScore = 0;
    
    public int boxGoal = 5;
    public int numBoxes = 0;
    public Text boxText;
    private Animator BoxAnimator;
    public bool infect = true;
    public int minScore = 30;
    private bool finalScore = true;
    
    // Use this for initialization
    void Start () {
        Events.instance.AddListener<ObjectInBox>(UpdateScore);
        Events.instance.AddListener<ObjectDestroyed>(ObjectPoints);
        Events.instance.AddListener<GameCompletedEvent>(AdjustPoints);
        BoxAnimator = boxText.GetComponent<Animator>();
        ScoreAnimator = scoreText.GetComponent<Animator>();
        boxText.text = string.Format("0/{0}", boxGoal);
    }

    void OnDestroy() {
        Events.instance.RemoveListener<ObjectInBox>(UpdateScore);
        Events.instance.RemoveListener<ObjectDestroyed>(ObjectPoints);
        Events.instance.RemoveListener<GameCompletedEvent>(AdjustPoints);
    }
    
    void ObjectPoints(ObjectDestroyed e) {
        score += e.Score;

        scoreText.text = string.Format("{0}: {1}", TranslationManager.instance.Translate("score"), score);
        if (ScoreAnimator != null) {
            ScoreAnimator.SetTrigger("ScoreChanged");
        }
        
        // Meeting both thresholds here sets GoalCompleted without ending the game; only the box
        // path calls SetGameOver.
        if (score >= minScore && numBoxes >= boxGoal) {
            GoalCompleted = true;
        }
    }
    
    void UpdateScore(ObjectInBox e) {
        // Only Cat-tagged objects score; for example, a Score of 10 with a Modifier of 3 adds 30
        // points and one box.
        if(e.Obj.tag == "Cat") {
            score += e.Score * e.Modifier;
            numBoxes++;
            boxText.text = string.Format("{0}/{1}", numBoxes, boxGoal);
            scoreText.text = string.Format("{0}: {1}", TranslationManager.instance.Translate("score"), score);

            if (ScoreAnimator != null) {
                ScoreAnimator.SetTrigger("ScoreChanged");
            }

            if (BoxAnimator != null) {
                BoxAnimator.SetTrigger("ScoreChanged");
            }

            if (score >= minScore && numBoxes >= boxGoal) {
                GoalCompleted = true;
                // GameManager must be on this same GameObject.
                GameManager gameManager = this.gameObject.GetComponent<GameManager>();
                gameManager.SetGameOver();
            }
        }
    }

    void AdjustPoints(GameCompletedEvent e) {
        // The bonus is added once and cleared, so a repeated completion event adds nothing more;
        // the animation fires only the first time.
        score += bonusScore;
        bonusScore = 0;

        scoreText.text = string.Format("{0}: {1}", TranslationManager.instance.Translate("score"), score);
        if (ScoreAnimator != null && finalScore) {
            ScoreAnimator.SetTrigger("ScoreChanged");
        }
        finalScore = false;
    }

    /// <summary>
    /// Write-only; the value waits in bonusScore until the game-completed event adds it.
    /// </summary>
    public int SetBonus {
        set { bonusScore = value; }
    }
}
