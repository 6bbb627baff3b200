/*
 * Records the end of a level as a log event with win or loss, score, and boxes destroyed against
 * boxes required, timestamped with local time.
 */
using System;

public class LevelCompletedLogEvent : LogEvent
{
    public bool Won;
    public int Score;

    public int BoxesDestroyed;
    public int BoxesRequired;

    public LevelCompletedLogEvent(bool won,int score,int destroyed,int required)
    {
        this.eventID = "LVLDN";
        this.timeStamp = DateTime.Now;
        this.Won = won;
        this.Score = score;
        this.BoxesDestroyed = destroyed;
        this.BoxesRequired = required;
    }

    public override string ToString()
    {
        // A win with 4 of 5 boxes and a score of 120 renders as WON, Boxes:4/5 and Score:120,
        // tab-separated.
        return base.ToString() + string.Format("{0}\tBoxes:{1}/{2}\tScore:{3}",
            Won ? "WON" : "LOST",
            BoxesDestroyed, BoxesRequired, Score);
    }
}
