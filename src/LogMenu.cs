/*
 * Hides a statistics panel behind a secret sequence of button clicks. PatternInput advances
 * through ActivationPattern and toggles the panel once the whole sequence is matched, and each
 * toggle rebuilds a two-column grid of statistics. Each statistic is a label with a delegate that
 * queries EventLogger at that moment, so the figures reflect the log as of the toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Canvas))]
public class LogMenu : MonoBehaviour
{   
    public bool AllowLogWindow = true;
    public GameObject[] ActivationPattern;

    public RectTransform LogPanel;

    public RectTransform StatGrid1;
    public RectTransform StatGrid2;
    public GameObject StatItem;

    /// <summary>
    /// Position of the next expected button in ActivationPattern.
    /// </summary>
    private int currMatchIndex = 0;

    private LogStatistic[] logStats;

    // Use this for initialization
    void Start()
    {
        LogPanel.gameObject.SetActive(false);

        // These delegates run only when UpdateStats is called, not here, so EventLogger only has
        // to be ready by the first toggle.
        logStats = new LogStatistic[]
        {
            new LogStatistic("Number of Cats Fired", () => EventLogger.instance.GetLogEventCount<CatFiredLogEvent>().ToString()),
            new LogStatistic("Levels Completed", () => EventLogger.instance.GetLogEventCount<LevelCompletedLogEvent>().ToString()),
            new LogStatistic("Number of Levels Won", () => getWinCount().ToString()),
            new LogStatistic("Levels Loaded", () => EventLogger.instance.GetLogEventCount<LoadMapLogEvent>().ToString()),
            new LogStatistic("Most Fired Cat", () => getMostFiredCat()),
        };
    }

    void UpdateStats()
    {
        foreach(Transform child in StatGrid1.transform)
        {
            // Destroy takes effect at the end of the frame, so old items briefly coexist with the
            // new ones.
            Destroy(child.gameObject);
        }

        foreach (Transform child in StatGrid2.transform)
        {
            Destroy(child.gameObject);
        }

        var index = 0;
        var isRight = true;
        foreach(var stat in logStats)
        {
            index++;
            var obj = Instantiate(StatItem, LogPanel.transform.position, Quaternion.identity) as GameObject;
            // Items alternate between grids starting with StatGrid1; with five stats, the first,
            // third and fifth go there and the second and fourth go to StatGrid2.
            obj.transform.SetParent(isRight ? StatGrid1.transform : StatGrid2.transform);
            // StatItem must have the label Text as its first child and the value Text as its
            // second.
            var text1 = obj.transform.GetChild(0).GetComponent<Text>();
            var text2 = obj.transform.GetChild(1).GetComponent<Text>();

            text1.text = stat.Name;
            text2.text = stat.CalcDelegate();

            isRight = !isRight;
        }

        // fill out extra space if row isn't filled
        if(index % 2 != 0)
        {
            var obj = Instantiate(StatItem, LogPanel.transform.position, Quaternion.identity) as GameObject;
            obj.transform.SetParent(isRight ? StatGrid1.transform : StatGrid2.transform);
            var text1 = obj.transform.GetChild(0).GetComponent<Text>();
            var text2 = obj.transform.GetChild(1).GetComponent<Text>();

            text1.text = string.Empty;
            text2.text = string.Empty;
        }
        
    }

    public void PatternInput(GameObject buttonClicked)
    {
        if (AllowLogWindow)
        {
            // ActivationPattern must hold at least one entry, since it is indexed before its
            // length is checked.
            if (buttonClicked == ActivationPattern[currMatchIndex])
            {
                currMatchIndex++;

                if (currMatchIndex >= ActivationPattern.Length)
                {
                    ToggleLogPanel();
                    currMatchIndex = 0;
                }
            }
            else
            {
                // On a wrong click the match restarts, but that click may itself begin the
                // pattern: with pattern A,B, the clicks A,A,B still toggle the panel.
                currMatchIndex = 0;

                if (buttonClicked == ActivationPattern[currMatchIndex])
                    currMatchIndex++;
            }
        }
    }

    public void HidePanel()
    {
        LogPanel.gameObject.SetActive(false);
    }

    public void ToggleLogPanel()
    {
        // Stats are rebuilt on every toggle, including when the panel is being hidden.
        LogPanel.gameObject.SetActive(!LogPanel.gameObject.activeSelf);

        UpdateStats();
    }

    /// <summary>
    /// Counts only level-completed events marked as won.
    /// </summary>
    private int getWinCount()
    {
        var wins = 0;

        var levelLogs = EventLogger.instance.GetLogEvents<LevelCompletedLogEvent>();

        foreach(var log in levelLogs)
        {
            if (log.Won)
                wins++;
        }

        return wins;
    }

    private string getMostFiredCat()
    {
        string most = "None";
        string cat1 = "Superposition Cat";
        string cat2 = "Classical Cat";
        string cat3 = "Quantum Tunneling Cat";
        string cat4 = "Uncertainty Cat";

        var cat1C = 0;
        var cat2C = 0;
        var cat3C = 0;
        var cat4C = 0;

        var catFireLogs = EventLogger.instance.GetLogEvents<CatFiredLogEvent>();

        // Counts firings of the four named cat types; any other CatType string is ignored.
        foreach(var log in catFireLogs)
        {
            if (log.CatType == cat1)
                cat1C++;
            else if (log.CatType == cat2)
                cat2C++;
            else if (log.CatType == cat3)
                cat3C++;
            else if (log.CatType == cat4)
                cat4C++;
        }

        var values = new[] { cat1C, cat2C, cat3C, cat4C };
        int maxValue = 0;
        // Keeps the first index with the highest count, since a later one replaces it only when
        // strictly greater; counts 2,5,5,1 give Classical Cat(5), and all zeros give Superposition
        // Cat(0).
        for (int i = 0; i < values.Length; i++)
        {
            if (i == 0)
            {
                maxValue = 0;
            }
            else if (values[i] > values[maxValue])
            {
                maxValue = i;
            }
        }

        switch(maxValue)
        {
            case 0:
                most = string.Format("{0}({1})",cat1,cat1C);
                break;
            case 1:
                most = string.Format("{0}({1})", cat2, cat2C);
                break;
            case 2:
                most = string.Format("{0}({1})", cat3, cat3C);
                break;
            case 3:
                most = string.Format("{0}({1})", cat4, cat4C);
                break;
        }

        return most;
    }
}

/// <summary>
/// Pairs a display label with a delegate that returns the statistic's current value as text.
/// </summary>
public class LogStatistic
{
    public string Name;
    public calculateStatistic CalcDelegate;

    public LogStatistic(string name, calculateStatistic calcDelegate)
    {
        this.Name = name;
        this.CalcDelegate = calcDelegate;
    }

    public delegate string calculateStatistic();
}
