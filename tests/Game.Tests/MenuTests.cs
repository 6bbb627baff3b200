/*
 * Drives the loader and main menu through the host and checks their effects on this test's data
 * folder, player preferences, translated texts, panel scales, events and the log panel. Most tests
 * begin with StartGame, which downloads the language release through the in-process translation
 * server set as the proxy. RestartWithVersion swaps that proxy for a throwaway server that answers
 * /version and /releases/2, and puts the old proxy back afterwards. Before each restart,
 * Host.Reset, SetDataPath and Scenes.Register are repeated in that order, so the new engine reads
 * the same data folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The loader, the main menu and what they lead to.</summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Builds a path inside the languages folder of this test's own data folder, where the
    /// downloaded files are expected.
    /// </summary>
    string Languages(string file) { return Path.Combine(DataPath, "languages", file); }

    void WaitForFile(string path)
    {
        // The download runs in real time, so each simulated frame also sleeps a millisecond; the
        // 20 seconds bound the number of frames, not wall time.
        Assert.True(RunUntil(() => { System.Threading.Thread.Sleep(1); return File.Exists(path); }, 20f));
    }

    [Fact]
    public void StartDownloadsTheReleaseAndOpensTheMenuTranslated()
    {
        StartGame();
        // Waiting on the French logo lets the rest of the release reach the disk before its files
        // are read.
        WaitForFile(Languages("FR/images/logo-fr.png"));
        Assert.Equal("[\"EN\",\"FR\"]", File.ReadAllText(Languages("languages.json")));
        Assert.Contains("\"Jouer\"", File.ReadAllText(Languages("FR.json")));
        Assert.True(File.Exists(Languages("EN/images/logo-en.png")));
        // Version 1 is stored with the files, and English is saved as the language when none was
        // chosen.
        Assert.Equal(1f, PlayerPrefs.GetFloat("language_version", 0f));
        Assert.Equal("EN", PlayerPrefs.GetString("language", string.Empty));
        Assert.Equal("Play", Text("translate:play"));
    }

    [Fact]
    public void AMatchingVersionUsesTheSavedFilesAndAnUnknownLanguageFallsBackToEnglish()
    {
        StartGame();
        // Swaps the English text of play for a quoted word written as escaped JSON, so the menu
        // shows "Go" only if the saved file is read rather than downloaded again.
        File.WriteAllText(Languages("EN.json"), File.ReadAllText(Languages("EN.json")).Replace("\"Play\"", "\"\\\"Go\\\"\""));
        // DE is not in the saved list, so it is expected to be replaced by EN.
        PlayerPrefs.SetString("language", "DE");
        // A fresh engine on the same data folder, so the files written so far are still there.
        Host.Reset();
        Host.SetDataPath(DataPath);
        Scenes.Register();

        StartGame();

        Assert.Equal("\"Go\"", Text("translate:play"));
        Assert.Equal("EN", PlayerPrefs.GetString("language", string.Empty));
        // The English logo is expected at width 256, while the French one checked further down is
        // 320.
        Assert.Equal(256f, GameObject.FindWithTag("MenuLogo").GetComponent<SpriteRenderer>().sprite.rect.width);
    }

    /// <summary>Starts again from the loader, the game's host name reaching a server that answers /version with this object.</summary>
    void RestartWithVersion(string version, bool opens)
    {
        Host.Reset();
        Host.SetDataPath(DataPath);
        Scenes.Register();
        // The fixture's proxy is kept and put back in finally, so later tests reach the
        // translation server again.
        IWebProxy served = HttpClient.DefaultProxy;
        WebApplication server = WebApplication.Create();
        // Port 0 lets the system pick a free port; the bound address is read from Urls once the
        // server has started.
        server.Urls.Add("http://127.0.0.1:0");
        // The version is spliced in raw, so "1" and "2" arrive as JSON numbers.
        server.MapGet("/version", () => "{\"version\": " + version + "}");
        // Release 2 answers with JSON that stops after its first key, so fetching that release
        // cannot succeed.
        server.MapGet("/releases/2", () => "{\"details\":");
        server.StartAsync().Wait();
        HttpClient.DefaultProxy = new WebProxy(server.Urls.First());
        try
        {
            if (opens) StartGame();
            else
            {
                // Without a release, the menu is not expected to open, so the loader just runs for
                // ten simulated seconds; the condition never holds, and the result is ignored.
                Application.LoadLevel(0);
                RunUntil(() => { Thread.Sleep(1); return false; }, 10f);
            }
        }
        finally
        {
            HttpClient.DefaultProxy = served;
            server.StopAsync().Wait();
        }
    }

    [Fact]
    public void AVersionObjectIsReadAFailedReleaseIsFetchedAgainAndMissingFilesStillOpenTheMenu()
    {
        StartGame();
        // Version 1 matches the saved one, so the menu opens from the saved files.
        RestartWithVersion("1", true);
        Assert.Equal("Play", Text("translate:play"));

        RestartWithVersion("2", false);
        // The failed release 2 leaves the stored version at 1.
        Assert.Equal(1f, PlayerPrefs.GetFloat("language_version", 0f));

        // With the files gone but version 1 still matching, the menu still opens, and play
        // translates to the not-found text.
        Directory.Delete(Path.Combine(DataPath, "languages"), true);
        RestartWithVersion("1", true);
        Assert.Equal("[translation not found]", TranslationManager.instance.Translate("play"));
    }

    [Fact]
    public void ALanguageButtonRetranslatesTheMenuAndSwapsTheLogo()
    {
        StartGame();
        WaitForFile(Languages("FR/images/logo-fr.png"));
        Transform panel = GameObject.Find("pnl_languages").transform;
        float closedY = panel.position.y;

        Host.Press("btn_language");
        Host.Run(1f);
        float openedY = panel.position.y;
        Host.Press("btn_lang_FR");
        Host.Run(1f);

        // Opening raises the panel by more than 100 units, and picking a language brings it back
        // to within 10 of where it started.
        Assert.True(openedY > closedY + 100f);
        Assert.True(panel.position.y < closedY + 10f);
        Assert.Equal("Jouer", Text("translate:play"));
        Assert.Equal("FR", PlayerPrefs.GetString("language", string.Empty));
        Assert.Equal(320f, GameObject.FindWithTag("MenuLogo").GetComponent<SpriteRenderer>().sprite.rect.width);
    }

    [Fact]
    public void ALanguageNotInTheListChangesNothing()
    {
        StartGame();
        TranslationManager.instance.SetCurrentLanguage("FR");
        // DE is not in the language list, so this call must leave French in place and the menu
        // translated.
        TranslationManager.instance.SetCurrentLanguage("DE");
        Assert.Equal("FR", PlayerPrefs.GetString("language", string.Empty));
        Assert.Equal("Jouer", Text("translate:play"));
    }

    [Fact]
    public void PlaySwapsThePanelsBackSwapsThemAgainAndOnlyAShownLevelButtonLoadsTheLevel()
    {
        StartGame();
        RectTransform play = (RectTransform)GameObject.Find("pnl_play").transform;
        RectTransform levels = (RectTransform)GameObject.Find("pnl_levels").transform;
        AudioSource audio = Object.FindObjectOfType<MainMenu>().GetComponent<AudioSource>();
        // Before Play, the levels panel is scaled to zero, so its button can't be pressed and its
        // texts aren't listed.
        Assert.Equal(Vector3.zero, levels.localScale);
        Assert.False(Host.Press("btn_level_2"));
        Assert.DoesNotContain(Host.Texts(), t => t.Key == "translate:level-1");

        Host.Press("btn_play");
        Host.Run(0.5f);
        Assert.Equal(Vector3.zero, play.localScale);
        Assert.Equal(Vector3.one, levels.localScale);
        Assert.Contains(Host.Texts(), t => t.Key == "translate:level-1");
        Assert.Equal("start", audio.played[audio.played.Count - 1].name);

        Host.Press("btn_back");
        Host.Run(1f);
        Assert.Equal(Vector3.zero, levels.localScale);
        Assert.Equal(Vector3.one, play.localScale);

        Host.Press("btn_play");
        Host.Press("btn_level_2");
        Assert.True(RunUntil(() => Application.loadedLevelName == "Level1"));
    }

    [Fact]
    public void ALoadIsWipedOutAndInLoggedAndRetranslatedAndRetryReloadsTheLevel()
    {
        StartGame();
        int loads = EventLogger.instance.GetLogEventCount<LoadMapLogEvent>();
        List<TransitionInCompletedEvent> completed = Heard<TransitionInCompletedEvent>();
        SceneManager manager = SceneManager.Instance;

        TranslationManager.instance.SetCurrentLanguage("FR");
        manager.LoadLevel(2);
        // One step after LoadLevel, the newest circle transition is expected to be the one wiping
        // out of the menu.
        Host.Step();
        CircleSceneTransition[] wipes = Object.FindObjectsOfType<CircleSceneTransition>();
        Assert.False(wipes[wipes.Length - 1].TransitionIn);
        Assert.True(RunUntil(() => Application.loadedLevelName == "Level1"));
        Canvas hud = Object.FindObjectOfType<BoxHUD>().GetComponent<Canvas>();
        // The HUD canvas stays hidden while the level wipes in and is enabled once the
        // transition-in event arrives.
        Host.Step();
        Assert.False(hud.enabled);
        Assert.True(RunUntil(() => completed.Count == 1));
        Assert.True(hud.enabled);
        Assert.Equal(loads + 1, EventLogger.instance.GetLogEventCount<LoadMapLogEvent>());
        // The French choice made in the menu carries into the level.
        Assert.Equal("Rejouer", Text("translate:retry"));
        Assert.False(manager.IsRetry);

        // RetryLevel reloads Level1 within one step and marks the load as a retry.
        manager.RetryLevel();
        Host.Step();
        Assert.True(manager.IsRetry);
        Assert.Equal("Level1", Application.loadedLevelName);

        // Back at the loader, the same scene manager survives, and no second one is created.
        Application.LoadLevel(0);
        Host.Run(0.1f);
        Assert.Same(manager, SceneManager.Instance);
        Assert.Single(Object.FindObjectsOfType<SceneManager>());
    }

    [Fact]
    public void TheEducationWindowGrowsInTranslatedAndItsCloseButtonShrinksItAway()
    {
        StartGame();
        Host.Press("btn_education");
        Host.Run(0.5f);
        GameObject window = GameObject.Find("EducationWindow(Clone)");
        Assert.Equal(Vector3.one, window.transform.localScale);
        Assert.Same(GameObject.Find("MenuCanvas").transform, window.transform.parent);
        Assert.Equal("Superposition", Text("translate:education-title"));

        // Asking for the window again while it is open still leaves only one.
        Object.FindObjectOfType<EducationPopupButton>().ShowEducationWindow();
        Assert.Single(Object.FindObjectsOfType<DismissableWindow>());

        Host.Press("btn_close");
        Host.Run(0.5f);
        // A destroyed Unity object compares as false, so this checks that the window is gone.
        Assert.False(window);
    }

    [Fact]
    public void AClickOutsideADismissableWindowClosesIt()
    {
        StartGame();
        Host.Press("btn_education");
        Host.Run(0.5f);
        DismissableWindow window = Object.FindObjectOfType<DismissableWindow>();
        // A click at this point is expected to land inside the window, and the one near the corner
        // outside it.
        Click(new Vector2(640f, 400f));
        Assert.False(window.ClickedOutside);

        Click(new Vector2(20f, 20f));
        Host.Run(0.5f);
        Assert.True(window.ClickedOutside);
        Assert.False(window);
    }

    [Fact]
    public void TheLogPanelOpensAfterItsPatternAndListsTheStatistics()
    {
        StartGame();
        GameObject panel = Object.FindObjectOfType<LogMenu>().LogPanel.gameObject;
        // These four presses of the pattern leave the panel closed; the fifth press, btn_log_b,
        // opens it.
        foreach (string button in new[] { "btn_log_a", "btn_log_b", "btn_log_a", "btn_log_a" }) Host.Press(button);
        Assert.False(panel.activeSelf);

        Host.Press("btn_log_b");
        Host.Step();

        Assert.True(panel.activeSelf);
        Dictionary<string, string> stats = Stats();
        Assert.Equal(EventLogger.instance.GetLogEventCount<LoadMapLogEvent>().ToString(), stats["Levels Loaded"]);
        Assert.Equal(EventLogger.instance.GetLogEventCount<CatFiredLogEvent>().ToString(), stats["Number of Cats Fired"]);
        Assert.Equal(EventLogger.instance.GetLogEventCount<LevelCompletedLogEvent>().ToString(), stats["Levels Completed"]);
    }

    /// <summary>
    /// Reads each row of both grids, taking the label from its first child and the value from its
    /// second; a repeated label keeps the later value.
    /// </summary>
    static Dictionary<string, string> Stats()
    {
        Dictionary<string, string> stats = new Dictionary<string, string>();
        LogMenu log = Object.FindObjectOfType<LogMenu>();
        foreach (Transform grid in new[] { log.StatGrid1, log.StatGrid2 })
            foreach (Transform item in grid)
                stats[item.GetChild(0).GetComponent<Text>().text] = item.GetChild(1).GetComponent<Text>().text;
        return stats;
    }

    [Fact]
    public void OnATieTheEarlierCatIsTheMostFired()
    {
        StartGame();
        List<CatFiredLogEvent> fires = EventLogger.instance.GetLogEvents<CatFiredLogEvent>();
        int superposition = fires.FindAll(f => f.CatType == "Superposition Cat").Count, classical = fires.FindAll(f => f.CatType == "Classical Cat").Count;
        // Raises the classical count to one above superposition, then superposition up to match
        // it. With 3 and 1 to start, classical goes to 4, then superposition to 4, its fire logged
        // last.
        for (; classical <= superposition; classical++) EventLogger.instance.LogEvent(new CatFiredLogEvent("Classical Cat", Vector3.right, 0.5f));
        for (; superposition < classical; superposition++) EventLogger.instance.LogEvent(new CatFiredLogEvent("Superposition Cat", Vector3.right, 0.5f));

        Object.FindObjectOfType<LogMenu>().ToggleLogPanel();
        Host.Step();

        // On the tie, the superposition cat is expected to be reported with the shared count.
        Assert.Equal("Superposition Cat(" + superposition + ")", Stats()["Most Fired Cat"]);
    }
}
