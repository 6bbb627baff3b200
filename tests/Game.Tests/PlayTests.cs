/*
 * Plays a level through its controls and checks the railgun, the cat queue, cat flight, the
 * cameras, the offscreen arrows, the clickers, time control and the HUD panels. Each scene test
 * starts the game and enters a level, then drives it by mouse and touch input, by clicks on screen
 * points or by raised events. It then steps the host clock and asserts on transforms, velocities,
 * time scale, HUD texts and collected events. Fire returns the CatapultFiredEvent list, so a test
 * can reach the launched cats at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>A level played through the railgun, the cats, the cameras and the HUD.</summary>
public class PlayTests : GameTest
{
    /// <summary>
    /// Pool and prefab copies carry the "(Clone)" suffix, so the lookup adds it and takes the first
    /// match.
    /// </summary>
    static BaseCat CatNamed(string name) { return GameObject.Find(name + "(Clone)").GetComponent<BaseCat>(); }

    [Fact]
    public void TheLevelQueuesItsCatsAndHopsTheFirstToTheLaunchPoint()
    {
        StartGame();
        GameManager manager = EnterLevel();
        List<GameObject> queue = manager.GetComponent<QueueManager>().remainingCats;
        BaseCat first = CatNamed("ClassicCat");

        Assert.Equal(BaseCat.CatState.Loaded, first.m_catState);
        Assert.Equal(GameObject.Find("StartPosition").transform.position, first.transform.position);
        // The first cat waits at the start position. The other two queue in order, with PhotonCat
        // to the right of SuperpositionCat.
        Assert.Equal(new[] { "PhotonCat(Clone)", "SuperpositionCat(Clone)" }, queue.ConvertAll(c => c.name));
        Assert.True(queue[0].transform.position.x > queue[1].transform.position.x);
        Assert.Equal("Classical Cat", Text("txt_cat_name"));
        Assert.Equal(first.transform.position, GameObject.Find("ClickIndicator(Clone)").transform.position);
        // Over 60 steps the last queued cat rises at least 0.1 above where it began, so waiting
        // cats hop.
        float lowest = queue[1].transform.position.y, highest = lowest;
        for (int i = 0; i < 60; i++)
        {
            Host.Step();
            highest = System.Math.Max(highest, queue[1].transform.position.y);
        }
        Assert.True(highest > lowest + 0.1f);
    }

    [Fact]
    public void DraggingBackSlidesTheChairTiltsTheRailsAndReleasingFiresTheCat()
    {
        StartGame();
        EnterLevel();
        int logged = EventLogger.instance.GetLogEventCount<CatFiredLogEvent>();
        Transform chair = GameObject.Find("Chair").transform, rails = GameObject.Find("Rails").transform;
        Vector3 launch = GameObject.Find("LaunchPoint").transform.position;
        Vector2 start = ScreenPoint(GameObject.Find("StartPosition").transform.position);

        // The press and one step come before the move, so the drag starts on the cat at the start
        // position.
        Host.SetMouse(start, true);
        Host.Step();
        Host.SetMouse(start + new Vector2(-150f, -60f), true);
        Host.Run(0.2f);
        // Pulling 150 pixels left and 60 down slides the chair more than 0.5 behind the launch
        // point and tilts the rails between 5 and 90 degrees.
        Assert.True(chair.position.x < launch.x - 0.5f);
        Assert.InRange(rails.eulerAngles.z, 5f, 90f);
        List<CatapultFiredEvent> fired = Heard<CatapultFiredEvent>();
        Host.SetMouse(start + new Vector2(-150f, -60f), false);
        Assert.True(RunUntil(() => fired.Count > 0, 1f));

        GameObject cat = fired[0].Cats[0];
        Assert.Equal("ClassicCat(Clone)", cat.name);
        // The fired cat leaves at a speed between 10.5 and 12.5, and time runs at 0.8 while it
        // flies.
        Assert.InRange(cat.GetComponent<Rigidbody2D>().velocity.magnitude, 10.5f, 12.5f);
        Assert.Equal(logged + 1, EventLogger.instance.GetLogEventCount<CatFiredLogEvent>());
        Assert.Equal(0.8f, Time.timeScale);
        Assert.NotNull(GameObject.Find("OffscreenArrow(Clone)"));
        Host.Run(0.5f);
        // Half a second later the main camera is within 1.5 units of the cat's x.
        Assert.InRange(Camera.main.transform.position.x, cat.transform.position.x - 1.5f, cat.transform.position.x + 1.5f);
    }

    [Fact]
    public void AShortPullOrAQuickPressAfterAShotPutsTheCatBackAndAnIdleRailgunShowsItsHintArrow()
    {
        StartGame();
        EnterLevel();
        List<CatapultFiredEvent> fired = Heard<CatapultFiredEvent>();
        Transform start = GameObject.Find("StartPosition").transform;
        // An idle railgun starts with its hint arrow shown at four times unit scale.
        Assert.Equal(Vector3.one * 4f, GameObject.Find("OffscreenArrow(Clone)").transform.localScale);

        Host.SetMouse(ScreenPoint(start.position), true);
        Host.Run(0.3f);
        // Holding for 0.3 seconds and pulling only 30 pixels does not fire. The chair goes back to
        // the launch point and the cat goes back to the start, and the hint arrow is hidden.
        Drag(ScreenPoint(start.position), ScreenPoint(start.position) + new Vector2(-30f, 0f));
        Host.Run(0.5f);

        Assert.Empty(fired);
        Assert.Null(GameObject.Find("OffscreenArrow(Clone)"));
        Assert.Equal(GameObject.Find("LaunchPoint").transform.position, GameObject.Find("Chair").transform.position);
        Assert.Equal(start.position, CatNamed("ClassicCat").transform.position);
        // After three more idle seconds the hint arrow is back.
        Host.Run(3f);
        Assert.NotNull(GameObject.Find("OffscreenArrow(Clone)"));

        Fire(new Vector2(-300f, 0f));
        Assert.True(RunUntil(() => CatNamed("PhotonCat").m_catState == BaseCat.CatState.Loaded, 3f));
        Host.Run(1f);
        // A quick click on the next loaded cat, a second after it arrives, does not fire it, so
        // only the first shot is heard.
        Click(ScreenPoint(start.position));
        Host.Run(0.5f);
        Assert.Single(fired);
        Assert.Equal(start.position, CatNamed("PhotonCat").transform.position);
    }

    [Fact]
    public void TheCatTurnsAlongItsFlightContactsOnceLoadsTheNextCatAndComesToRestOnTheFloor()
    {
        StartGame();
        QueueManager queueManager = EnterLevel().GetComponent<QueueManager>();
        List<CatMadeFirstContactEvent> contacts = Heard<CatMadeFirstContactEvent>();
        List<NewCatEvent> loaded = Heard<NewCatEvent>();
        List<CatStoppedMovingEvent> stopped = Heard<CatStoppedMovingEvent>();
        // Queued cats slide up half a unit a frame, as in a frame hitch, past their end points.
        queueManager.moveSpeed = 30f;
        Transform last = queueManager.remainingCats[1].transform;
        float ahead = queueManager.remainingCats[0].transform.position.x;
        GameObject cat = Fire(new Vector2(-300f, 0f))[0].Cats[0];
        Host.Run(0.2f);
        Vector2 velocity = cat.GetComponent<Rigidbody2D>().velocity;
        // The cat faces along its velocity. The +360 lines a negative Atan2 angle up with
        // eulerAngles, which lies between 0 and 360.
        Assert.Equal(Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg + 360f, cat.transform.eulerAngles.z, 0);
        // The scale above 1.05 shows the cat stretched while it flies.
        Assert.True(cat.transform.localScale.x > 1.05f);

        Assert.True(RunUntil(() => contacts.Count > 0, 3f));
        // After the first contact, time is back to normal speed and PhotonCat is the next cat
        // loaded.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("PhotonCat(Clone)", loaded[0].NewCat.name);
        // A copy of it, which has hit something too, set down at rest on the metal block comes to rest there; the block stays.
        Transform metal = GameObject.Find("MetalBlock").transform;
        Vector3 standing = metal.position;
        // The copy is placed 1.45 above the block's centre, which puts it on the block, and it
        // starts in the Contact state at rest.
        BaseCat onPiece = ((GameObject)Object.Instantiate(cat, standing + new Vector3(0f, 1.45f, 0f), Quaternion.identity)).GetComponent<BaseCat>();
        onPiece.m_catState = BaseCat.CatState.Contact;
        onPiece.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Assert.True(RunUntil(() => stopped.Count > 0, 3f));
        // The copy is the first cat reported stopped, and the block under it has moved less than
        // 0.01.
        Assert.Same(onPiece.gameObject, stopped[0].Cat);
        Assert.True(Vector3.Distance(standing, metal.position) < 0.01f);
        Assert.True(RunUntil(() => stopped.Count > 1, 3f));
        // The fired cat is the second stop, somewhere between x = 0 and 30. It is destroyed within
        // a step and leaves dust, and its contact was reported once.
        Assert.InRange(cat.transform.position.x, 0f, 30f);
        Host.Step();

        Assert.Single(contacts);
        Assert.Same(cat, stopped[1].Cat);
        Assert.False(cat);
        Assert.NotNull(GameObject.Find("Dust(Clone)"));

        // Three cats in flight, one on top of the next, dropped together onto the floor from 0.2 above it, all stop.
        GameObject queued = CatNamed("SuperpositionCat").gameObject;
        for (int i = 0; i < 3; i++)
        {
            BaseCat stacked = ((GameObject)Object.Instantiate(queued, new Vector3(25f, -2.8f + i, 0f), Quaternion.identity)).GetComponent<BaseCat>();
            stacked.m_catState = BaseCat.CatState.InAir;
            stacked.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }
        // The three stacked copies bring the stop count from 2 to 5.
        Assert.True(RunUntil(() => stopped.Count == 5, 5f));
        // The last queued cat has moved up to where the cat ahead of it stood, within -0.1 to +0.5
        // of that x.
        Assert.InRange(last.position.x, ahead - 0.1f, ahead + 0.5f);
    }

    [Fact]
    public void ACatThatBreaksWhatItHitsKeepsEightyPercentOfItsSpeed()
    {
        StartGame();
        EnterLevel();
        GameObject glass = GameObject.Find("GlassBlock");
        Rigidbody2D cat = Fire(new Vector2(-300f, 0f))[0].Cats[0].GetComponent<Rigidbody2D>();
        Vector2 before = cat.velocity;
        // The loop keeps the velocity from the step before the one that breaks the glass. The
        // bound of 120 steps caps the wait.
        for (int i = 0; i < 120 && glass; i++)
        {
            before = cat.velocity;
            Host.Step();
        }
        Assert.False(glass);
        // Breaking the glass leaves the cat with 0.8 times that velocity on both axes.
        Assert.Equal(before.x * 0.8f, cat.velocity.x, 3);
        Assert.Equal(before.y * 0.8f, cat.velocity.y, 3);
    }

    [Fact]
    public void APhotonCatFliesWithoutGravityAndMirrorsEachLegAtItsLaunchSpeed()
    {
        StartGame();
        EnterLevel();
        Fire(new Vector2(-300f, 0f));
        Assert.True(RunUntil(() => CatNamed("PhotonCat").m_catState == BaseCat.CatState.Loaded, 3f));
        Host.Run(1f);

        // The photon cat flies with gravity scale 0, so after 0.2 seconds its velocity still
        // equals the launch velocity.
        Rigidbody2D photon = Fire(new Vector2(-300f, 150f))[0].Cats[0].GetComponent<Rigidbody2D>();
        Vector2 launch = photon.velocity;
        Host.Run(0.2f);
        Assert.Equal(0f, photon.gravityScale);
        Assert.Equal(launch, photon.velocity);
        Vector2 leg = launch;
        for (int hit = 0; hit < 3; hit++)
        {
            Vector2 flown = leg;
            Assert.True(RunUntil(() => photon.velocity != flown, 5f));
            leg = photon.velocity;
            // Each hit flips exactly one component of the velocity and keeps the other, so every
            // leg keeps the launch speed.
            Assert.True(leg == new Vector2(-flown.x, flown.y) || leg == new Vector2(flown.x, -flown.y));
        }
    }

    [Fact]
    public void ASuperpositionCatIsFiredWithCopiesTurnedAlternatelyEachWithItsArrow()
    {
        StartGame();
        // Level 3 loads the superposition cat first. One shot fires three copies.
        EnterLevel(3);
        GameObject[] cats = Fire(new Vector2(-300f, 0f))[0].Cats;
        Vector2[] velocities = System.Array.ConvertAll(cats, c => c.GetComponent<Rigidbody2D>().velocity);

        Assert.Equal(3, cats.Length);
        // Copy 1 is turned 5 degrees below copy 0 and copy 2 is turned 5 degrees above it. Each
        // copy gets an arrow that follows it.
        Assert.Equal(-5f, Vector2.Angle(velocities[0], velocities[1]) * System.Math.Sign(velocities[1].y - velocities[0].y), 2);
        Assert.Equal(5f, Vector2.Angle(velocities[0], velocities[2]) * System.Math.Sign(velocities[2].y - velocities[0].y), 2);
        Assert.Equal(3, System.Array.FindAll(Object.FindObjectsOfType<OffscreenIndicator>(), a => a.m_FollowTarget != null).Length);
    }

    [Fact]
    public void ClickingTwoWaitingCatsSwapsThemAndClickingOneTwiceCancels()
    {
        StartGame();
        List<GameObject> queue = EnterLevel().GetComponent<QueueManager>().remainingCats;
        GameObject photon = queue[0], superposition = queue[1];
        float photonX = photon.transform.position.x, superpositionX = superposition.transform.position.x;

        Click(ScreenPoint(photon.transform.position));
        // The first click marks the cat for swapping and stops its gravity. A second click on the
        // same cat cancels the mark and restores gravity scale 1.
        Assert.True(photon.GetComponent<BaseCat>().swapping);
        Assert.Equal(0f, photon.GetComponent<Rigidbody2D>().gravityScale);
        Click(ScreenPoint(photon.transform.position));
        Assert.False(photon.GetComponent<BaseCat>().swapping);
        Assert.Equal(1f, photon.GetComponent<Rigidbody2D>().gravityScale);

        Click(ScreenPoint(photon.transform.position));
        Click(ScreenPoint(superposition.transform.position));

        // Clicking one marked cat and then another swaps their queue order and their x positions,
        // and clears the mark.
        Assert.Equal(new[] { superposition, photon }, queue);
        Assert.Equal(superpositionX, photon.transform.position.x, 3);
        Assert.Equal(photonX, superposition.transform.position.x, 3);
        Assert.False(photon.GetComponent<BaseCat>().swapping);
    }

    [Fact]
    public void TheCameraShowsTheOverviewReturnsToItsStartAndTheLayersFollowByTheirShare()
    {
        StartGame();
        // With transitions off, loading level 2 is followed by the camera's overview, which starts
        // at x = 16.
        SceneManager.Instance.m_useTransitions = false;
        SceneManager.Instance.LoadLevel(2);
        Assert.True(RunUntil(() => Application.loadedLevel == 2));
        Host.Run(0.1f);
        Transform camera = Camera.main.transform, layer = GameObject.Find("Parallax").transform;
        float layerAtOverview = layer.position.x;
        Assert.Equal(16f, camera.position.x, 1);

        Host.Run(3f);

        Assert.Equal(-3f, camera.position.x, 1);
        // The camera moves from 16 to -3, a change of -19, and the parallax layer moves 0.9 of
        // that, -17.1.
        Assert.Equal(-19f * 0.9f, layer.position.x - layerAtOverview, 1);
        Transform offScreen = Object.FindObjectOfType<OffScreenCamera>().transform;
        Events.instance.Raise(new CameraFollowEvent(GameObject.Find("Magnet").transform));
        Host.Step();
        // CameraFollowEvent sends the offscreen camera to the magnet at (21, 0, 0).
        Assert.Equal(new Vector3(21f, 0f, 0f), offScreen.position);
        Events.instance.Raise(new FreeCameraEvent(false));
        GameObject.Find("Magnet").transform.position = Vector3.zero;
        Host.Step();
        // After FreeCameraEvent(false) the offscreen camera stays at (21, 0, 0) even though the
        // magnet moved to the origin, so it no longer tracks it.
        Assert.Equal(new Vector3(21f, 0f, 0f), offScreen.position);
    }

    [Fact]
    public void MouseAndTouchDragsPanTheCameraOppositeWaysAndItGlidesOnWithinTheLevelUntilAPress()
    {
        StartGame();
        EnterLevel();
        Transform camera = Camera.main.transform;

        // A 6-pixel mouse drag to the right moves the camera right. It keeps gliding for half a
        // second after release, and a click stops it.
        Drag(new Vector2(700f, 500f), new Vector2(706f, 500f));
        float released = camera.position.x;
        Host.Run(0.5f);
        Assert.True(released > 1f);
        Assert.True(camera.position.x > released + 0.5f);
        Click(new Vector2(700f, 500f));
        float stopped = camera.position.x;
        Host.Run(1f);
        Assert.Equal(stopped, camera.position.x, 1);

        Drag(new Vector2(600f, 500f), new Vector2(1200f, 500f));
        Host.Run(2f);
        // A long drag ends at the right limit. The view's half-width is 5 × 1280 / 720 ≈ 8.89, so
        // the camera's x stays below 40 − 8.89 ≈ 31.11, plus 0.1 slack.
        Assert.InRange(camera.position.x, 30f, 40f - 5f * 1280f / 720f + 0.1f);

        for (int i = 0; i < 20; i++)
        {
            // Touch deltas to the right pan the camera left, the opposite of the mouse, until it
            // reaches the left limit of -12 + 8.89 ≈ -3.11.
            Host.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(600f, 500f), deltaPosition = new Vector2(10f, 0f), deltaTime = Host.FrameTime });
            Host.Step();
        }
        Host.Run(2f);
        Assert.InRange(camera.position.x, -12f + 5f * 1280f / 720f - 0.1f, -2f);
    }

    [Fact]
    public void AShakeJoltsTheCameraThatSettlesBackAndANonCatIndicatorClickSnapsItBackToStart()
    {
        StartGame();
        EnterLevel();
        Transform camera = Camera.main.transform;
        Drag(new Vector2(600f, 500f), new Vector2(1200f, 500f));
        Host.Run(1f);
        // The shake moves the camera off y = 0, and a second later it has settled back.
        Events.instance.Raise(new CameraShakeEvent(0.5f, 1f));
        Host.Run(0.2f);
        Assert.NotEqual(0f, camera.position.y);
        Host.Run(1f);
        Assert.Equal(0f, camera.position.y, 3);
        // An indicator click on a target that is not a cat snaps the camera straight to its start
        // x of -3, with no step needed.
        Events.instance.Raise(new IndicatorClickedEvent(GameObject.Find("Chair").transform));
        Assert.Equal(-3f, camera.position.x);
    }

    [Fact]
    public void AnArrowPointsAtAnOffScreenCatClicksThroughAndAnimatesOnRequest()
    {
        StartGame();
        EnterLevel();
        List<IndicatorClickedEvent> clicked = Heard<IndicatorClickedEvent>();
        GameObject cat = Fire(new Vector2(-300f, 0f))[0].Cats[0];
        OffscreenIndicator arrow = System.Array.Find(Object.FindObjectsOfType<OffscreenIndicator>(), a => a.m_FollowTarget == cat.transform);
        // The fired cat's arrow shows within 20 seconds, at the right edge of the 1280-pixel
        // screen.
        Assert.True(RunUntil(() => arrow.GetComponent<SpriteRenderer>().enabled, 20f));
        Vector2 at = ScreenPoint(arrow.transform.position);
        Assert.InRange(at.x, 1100f, 1280f);

        // Clicking the arrow raises IndicatorClickedEvent carrying the cat's transform. The
        // animate event switches the arrow's Animator on and off.
        Click(at);
        Assert.Same(cat.transform, clicked[0].FollowedObject);
        Events.instance.Raise(new IndicatorAnimateEvent(cat, true));
        Assert.True(arrow.GetComponent<Animator>().enabled);
        Events.instance.Raise(new IndicatorAnimateEvent(cat, false));
        Assert.False(arrow.GetComponent<Animator>().enabled);
    }

    [Fact]
    public void AClickerFollowsItsTargetUntilItsRequesterCompletes()
    {
        StartGame();
        EnterLevel();
        Transform clickers = Object.FindObjectOfType<ClickerManager>().transform;
        GameObject magnet = GameObject.Find("Magnet"), requester = new GameObject("Requester");
        Events.instance.Raise(new ClickerRequest(magnet, requester));
        magnet.transform.position = new Vector3(5f, 5f, 0f);
        Host.Step();
        // The request adds a second clicker, which follows the magnet to its new position after a
        // step.
        Assert.Equal(2, clickers.childCount);
        Assert.Equal(magnet.transform.position, clickers.GetChild(1).position);

        Events.instance.Raise(new ClickerComplete(requester));
        Host.Step();
        // ClickerComplete from the same requester removes that clicker, which leaves the one at
        // the start position.
        Assert.Equal(1, clickers.childCount);
        Assert.Equal(GameObject.Find("StartPosition").transform.position, clickers.GetChild(0).position);
    }

    [Fact]
    public void PauseStopsTimeAndResumesByItselfWhileSlowAndResumeSetTheScale()
    {
        StartGame();
        EnterLevel();
        List<TimeResumedEvent> resumed = Heard<TimeResumedEvent>();
        Events.instance.Raise(new TimeChange(TimeChange.TimeEffects.Pause));
        float paused = Time.time;
        // While paused, Time.time does not move for 3.9 seconds. The pause ends by itself between
        // 3.9 and 4.1 seconds, raising one TimeResumedEvent and restoring scale 1.
        Host.Run(3.9f);
        Assert.Equal(paused, Time.time);
        Assert.Empty(resumed);

        Host.Run(0.2f);
        Assert.Single(resumed);
        Assert.Equal(1f, Time.timeScale);
        Events.instance.Raise(new TimeChange(TimeChange.TimeEffects.Slow));
        // Slow sets the time scale to 0.5, and Resume sets it back to 1.
        Assert.Equal(0.5f, Time.timeScale);
        Events.instance.Raise(new TimeChange(TimeChange.TimeEffects.Resume));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheOptionsButtonSpringsThePanelOpenAndShutAndAClickOutsideShutsIt()
    {
        StartGame();
        EnterLevel();
        RectTransform panel = (RectTransform)GameObject.Find("pnl_options").transform;
        Host.Press("btn_options");
        Host.Run(1f);
        // The options panel springs open to an anchorMax.y of 0.425 and shuts to 0.12. A click
        // outside it while open also shuts it.
        Assert.Equal(0.425f, panel.anchorMax.y, 3);
        Host.Press("btn_options");
        Host.Run(1f);
        Assert.Equal(0.12f, panel.anchorMax.y, 3);

        Host.Press("btn_options");
        Host.Run(1f);
        Click(new Vector2(640f, 600f));
        Host.Run(1f);
        Assert.Equal(0.12f, panel.anchorMax.y, 3);
    }

    [Fact]
    public void APausedGameResumesBeforeTheOptionsOpenAndAfterGameOverTheyOnlyShut()
    {
        StartGame();
        GameManager manager = EnterLevel();
        RectTransform panel = (RectTransform)GameObject.Find("pnl_options").transform;
        BoxHUD hud = Object.FindObjectOfType<BoxHUD>();
        List<TimeResumedEvent> resumed = Heard<TimeResumedEvent>();
        Events.instance.Raise(new TimeChange(TimeChange.TimeEffects.Pause));
        // Opening the options while paused resumes time first, with one resume event.
        hud.OptionsToggle();
        Assert.Equal(1f, Time.timeScale);
        Assert.Single(resumed);

        Host.Run(1f);
        manager.SetGameOver();
        Host.Run(2.5f);
        Assert.Equal(0.12f, panel.anchorMax.y, 3);
        // After game over, OptionsToggle leaves the panel shut at 0.12.
        hud.OptionsToggle();
        Host.Run(1f);
        Assert.Equal(0.12f, panel.anchorMax.y, 3);
    }

    [Fact]
    public void TheFpsHudStartsHiddenAndShowsTheRatesInGreenOnceToggled()
    {
        StartGame();
        EnterLevel();
        FPSHUD fps = Object.FindObjectOfType<FPSHUD>();
        Assert.False(fps.m_FPSText.gameObject.activeSelf);

        Host.Press("btn_options");
        Host.Run(0.5f);
        Host.Press("btn_fps");
        Host.Run(1f);

        Assert.True(fps.m_FPSText.gameObject.activeSelf);
        // The FPS HUD shows current and average rates of 60.00 in green, and pressing its button
        // also shuts the options panel.
        Assert.Equal("Current:\t60.00 FPS", fps.m_FPSText.text);
        Assert.Equal("Average:\t60.00 FPS", fps.m_AverageFPSText.text);
        Assert.Equal(Color.green, fps.m_FPSText.color);
        Assert.Equal(0.12f, ((RectTransform)GameObject.Find("pnl_options").transform).anchorMax.y, 2);
    }

    [Fact]
    public void TheTutorialNamesTheCatTogglesCollapsesOnFireAndReExpands()
    {
        StartGame();
        EnterLevel(3);
        Text description = Object.FindObjectOfType<TutorialText>().m_CatDescText;
        Assert.Equal("Superposition Cat", Text("txt_cat_name"));
        Assert.Equal("X", Text("txt_help"));

        RectTransform panel = Object.FindObjectOfType<TutorialText>().m_Panel;
        float expanded = panel.rect.height;
        // Collapsing the tutorial shrinks its panel by the description's height, hides the
        // description and changes the button to "?". HelpRequested expands it again.
        Host.Press("btn_help");
        Assert.Equal("?", Text("txt_help"));
        Assert.Equal(expanded - description.rectTransform.rect.height, panel.rect.height);
        Assert.False(description.enabled);
        Events.instance.Raise(new HelpRequested());
        Assert.Equal("X", Text("txt_help"));

        // Firing does not collapse an expanded tutorial. Once the next cat loads, its name and
        // description replace the old ones.
        Fire(new Vector2(-300f, 0f));
        Assert.Equal("X", Text("txt_help"));
        Assert.True(RunUntil(() => Text("txt_cat_name") == "Classical Cat", 3f));
        Assert.Equal("Flies the way you fire it, and falls.", description.text);
    }

    [Fact]
    public void OnARetryTheTutorialStartsCollapsedAndStaysSoAfterAFire()
    {
        StartGame();
        EnterLevel();
        // The retry leaves the tutorial collapsed once the cat is in launch position, and a shot
        // does not expand it.
        SceneManager.Instance.RetryLevel();
        List<CatInLaunchPositionEvent> ready = Heard<CatInLaunchPositionEvent>();
        Assert.True(RunUntil(() => ready.Count > 0));
        Assert.Equal("?", Text("txt_help"));
        Fire(new Vector2(-300f, 0f));
        Assert.Equal("?", Text("txt_help"));
    }
}
