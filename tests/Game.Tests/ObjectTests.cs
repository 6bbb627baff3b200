/*
 * Drives whole levels through the shared GameTest helpers to check how level objects, boxes,
 * kittens, the magnet, the event hub and the event log behave. Each scene test starts the game and
 * enters a level, then triggers play by firing, by direct calls such as TakeDamage, or by raising
 * events. It then steps the host clock and asserts on scene objects, sprite names, HUD texts and
 * the events it collected. Heard lists fill as events are raised, so the tests read them by index
 * in the order the events arrived.
 */
using System.Collections.Generic;
using System.IO;
using RobbyEvents;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>What the cats hit and what ends a level, and the rules they rest on.</summary>
public class ObjectTests : GameTest
{
    /// <summary>
    /// Finds the scene object by its exact name and returns its component of type T, so it suits
    /// only names that occur once in the loaded scene.
    /// </summary>
    static T Named<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

    /// <summary>A 1×1 body without gravity, sent at speed along direction from where it starts.</summary>
    static Rigidbody2D Launch(Vector2 from, Vector2 velocity)
    {
        GameObject go = new GameObject("Projectile");
        go.transform.position = from;
        Rigidbody2D body = go.AddComponent<Rigidbody2D>();
        // Without gravity the body keeps its launch velocity on a straight line, so it reaches its
        // target at the speed the test chose.
        body.gravityScale = 0f;
        body.velocity = velocity;
        // Adding BoxCollider2D with no size set gives the 1×1 box named in the summary.
        go.AddComponent<BoxCollider2D>();
        return body;
    }

    [Fact]
    public void ABrokenObjectShowsItsEffectAndPointsScoresOnceAndIsDestroyed()
    {
        StartGame();
        EnterLevel();
        // Only ObjectDestroyed events raised from this point on are read by index below.
        List<ObjectDestroyed> destroyed = Heard<ObjectDestroyed>();
        GameObject glass = GameObject.Find("GlassBlock");
        Fire(new Vector2(-300f, 0f));
        // The drag of -300 pixels fires the loaded cat into the glass block, and the wait ends
        // once the block is gone, or fails after three seconds.
        Assert.True(RunUntil(() => !glass, 3f));

        // The glass block is the first object destroyed, and it scores 100.
        Assert.Equal(100, destroyed[0].Score);
        GameObject effect = GameObject.Find("GlassBreak(Clone)");
        Assert.True(effect.GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal("points-0", GameObject.Find("Points(Clone)").GetComponent<SpriteRenderer>().sprite.name);
        // After 1.5 seconds the pooled break effect has been switched off rather than destroyed,
        // because the reference to it is still read.
        Host.Run(1.5f);
        Assert.False(effect.activeSelf);
    }

    [Fact]
    public void OnlyHitsOverSpeedSixHurtAndHalfHealthShowsTheDamagedSprite()
    {
        StartGame();
        EnterLevel();
        KittenBox box = Named<KittenBox>("KittenBox_1");
        Object.Destroy(Launch(new Vector2(2.5f, -3f), new Vector2(5.9f, 0f)).gameObject);
        Host.Run(0.5f);
        Assert.Equal(100f, box.GetHealth);

        // Zeroing the box's velocity makes the projectile's launch speed of 7 the whole closing
        // speed of the hit.
        box.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Launch(new Vector2(box.transform.position.x - 1.5f, -3f), new Vector2(7f, 0f));
        Host.Run(0.5f);
        // Expected health is 39: 0.5 × 49 × 2.5 = 61.25, and the cast truncates that to 61. Here
        // 49 is the launch speed 7 squared. At 39, below half of 100, the box shows the
        // box-damaged sprite.
        Assert.Equal(100f - (int)(0.5f * 49f * 2.5f), box.GetHealth);
        Assert.Equal("box-damaged", box.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void ABodylessColliderHurtsBySpeedAloneAndAFrozenObjectTakesTwoHundredTimesTheDamageAndBreaksFrozen()
    {
        StartGame();
        EnterLevel();
        KittenBox box = Named<KittenBox>("KittenBox_1");
        // Lifting the box 0.3 and sending it down at 10 lands it on the floor, which has no
        // Rigidbody2D, so only the box's own speed enters the damage.
        box.transform.position += Vector3.up * 0.3f;
        box.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, -10f);
        Host.Run(0.2f);
        // Expected health is 75: 10.39 × 2.5 = 25.975, which truncates to 25.
        Assert.Equal(100f - (int)(10.39f * 2.5f), box.GetHealth);

        box.Freeze();
        Assert.Equal("box-frozen", box.GetComponent<SpriteRenderer>().sprite.name);
        // Once the box is frozen, a hit at speed 2.1 with a second argument of 0.1 leaves the
        // modifier at 500 and pushes health below zero. The break is then shown with the frozen
        // glass effect on the next step.
        box.TakeDamage(2.1f, 0.1f);
        Assert.Equal(500f, box.m_DamageModifier);
        Assert.True(box.GetHealth < 0f);
        Host.Step();
        Assert.NotNull(GameObject.Find("GlassFrozenBreak(Clone)"));
    }

    [Fact]
    public void AnObjectBreaksOnlyOnceAndABoundaryBreaksIt()
    {
        StartGame();
        EnterLevel();
        List<ObjectDestroyed> destroyed = Heard<ObjectDestroyed>();
        List<BoxDestroyed> boxes = Heard<BoxDestroyed>();
        KittenBox box = Named<KittenBox>("KittenBox_1");
        // Two breaking hits in a row still raise just one ObjectDestroyed and one BoxDestroyed, so
        // the second hit on an already broken box counts for nothing.
        box.TakeDamage(10f, 1f);
        box.TakeDamage(10f, 1f);
        Host.Run(0.1f);
        Assert.Single(destroyed);
        Assert.Single(boxes);
        Assert.False(box);

        GameObject glass = GameObject.Find("GlassBlock");
        // Placing the glass block on the right boundary destroys it within 0.1 seconds. Its score
        // of 100 is the second ObjectDestroyed, after the box above.
        glass.transform.position = GameObject.Find("Boundary_Right").transform.position;
        Host.Run(0.1f);
        Assert.False(glass);
        Assert.Equal(100, destroyed[1].Score);
    }

    [Fact]
    public void ABrokenBoxFreesKittensThatRunOffCountsTowardTheGoalAndTheLastBoxWins()
    {
        StartGame();
        EnterLevel();
        List<BoxDestroyed> boxes = Heard<BoxDestroyed>();
        List<GameCompletedEvent> completed = Heard<GameCompletedEvent>();
        // The shot with an upward component breaks the first kitten box. The extra step lets the
        // box's points sprite appear.
        Fire(new Vector2(-200f, 60f));
        Assert.True(RunUntil(() => boxes.Count == 1, 3f));
        Host.Step();
        Assert.Equal("box-points", GameObject.Find("Points(Clone)").GetComponent<SpriteRenderer>().sprite.name);

        Kitten[] kittens = Object.FindObjectsOfType<Kitten>();
        // Between two and three kittens come out of the box, and the goal text counts the box as 1
        // of 2, worth 1000 points.
        Assert.InRange(kittens.Length, 2, 3);
        Assert.Equal("1/2", Text("txt_goal"));
        Assert.Equal("Score: 1000", Text("txt_score"));
        Assert.True(RunUntil(() => System.Array.TrueForAll(kittens, k => !k.gameObject.activeSelf), 15f));
        // The first kitten ends at x = -12, the same x as the left edge line among the gizmos
        // drawn in the last test.
        Assert.Equal(-12f, kittens[0].transform.position.x, 0);
        // A reused kitten falls from its fallSpeed again, and one whose step passes the ground lands there.
        foreach (Kitten k in kittens) { k.fallSpeed = 30f; k.maxFallSpeed = 30f; k.fallSpeedRate = 0f; }
        // At fallSpeed 30 and 60 frames a second, a kitten falls 30 / 60 = 0.5 per step. From 0.75
        // above the ground the first step leaves it at 0.25 above, and the next step would pass
        // the ground, which exercises the landing case.
        Vector3 high = KittenManager.GroundPosition + Vector3.up * 0.75f;
        GameObject fast = PoolingManager.Instance.GetPooledObject(PooledObject.ObjectType.KITTEN, high);
        Host.Step();
        Assert.Equal(high.y - 0.5f, fast.transform.position.y, 3);
        Assert.True(RunUntil(() => !fast.activeSelf, 15f));

        // Breaking the second box directly reaches 2/2, and the win follows within three seconds.
        Named<KittenBox>("KittenBox_2").TakeDamage(10f, 1f);
        Assert.Equal("2/2", Text("txt_goal"));
        Assert.True(RunUntil(() => completed.Count > 0, 3f));
        Assert.True(completed[0].GameWon);
    }

    [Fact]
    public void TakeDamageHurtsABoxOnlyOverSpeedTwoAndAnEmptyPoolGivesNothing()
    {
        StartGame();
        EnterLevel();
        KittenBox box = Named<KittenBox>("KittenBox_1");
        box.TakeDamage(2f, 10f);
        Assert.Equal(100f, box.GetHealth);
        box.TakeDamage(3f, 2f);
        Assert.Equal(100f - (int)(9f * 2.5f), box.GetHealth);

        // The POINTS pool hands out four objects and then returns null, and the EXPLOSION pool
        // gives null here, so an exhausted or empty pool returns null instead of growing.
        for (int i = 0; i < 4; i++) Assert.NotNull(PoolingManager.Instance.GetPooledObject(PooledObject.ObjectType.POINTS, Vector3.zero));
        Assert.Null(PoolingManager.Instance.GetPooledObject(PooledObject.ObjectType.POINTS, Vector3.zero));
        Assert.Null(PoolingManager.Instance.GetPooledObject(PooledObject.ObjectType.EXPLOSION, Vector3.zero));
    }

    [Fact]
    public void AWonLevelLogsOnceShowsTheScoresAndItsNextButtonLoadsTheNextLevel()
    {
        StartGame();
        EnterLevel();
        int logged = EventLogger.instance.GetLogEventCount<LevelCompletedLogEvent>();
        List<GameCompletedEvent> completed = Heard<GameCompletedEvent>();
        Named<KittenBox>("KittenBox_1").TakeDamage(10f, 1f);
        Named<KittenBox>("KittenBox_2").TakeDamage(10f, 1f);
        // Completion waits after the last box breaks: nothing after 1.9 seconds, an event by 2.9
        // seconds.
        Host.Run(1.9f);
        Assert.Empty(completed);
        Host.Run(1f);

        GameCompletedEvent last = completed[completed.Count - 1];
        Assert.True(last.GameWon);
        Assert.Equal(2000, last.Score);
        // The bonus is 3000, which the HUD shows as 1000 for each of three cats left. Added to the
        // 2000 score, it gives the 5000 total.
        Assert.Equal(3000, last.BonusScore);
        // Exactly one LevelCompletedLogEvent is added, and it is read at index logged, the first
        // position after the entries already there.
        Assert.Equal(logged + 1, EventLogger.instance.GetLogEventCount<LevelCompletedLogEvent>());
        Assert.EndsWith("WON\tBoxes:2/2\tScore:2000", EventLogger.instance.GetLogEvents<LevelCompletedLogEvent>()[logged].ToString());
        Assert.Equal("You win!", Text("txt_winloss"));
        Assert.Equal("+ Cat bonus: 1000 x 3", Text("txt_bonus"));
        Assert.Equal("Total score: 5000", Text("txt_total"));
        Assert.Equal(1f, GameObject.Find("pnl_winloss").transform.localScale.x, 2);

        // Press reports true for the enabled next button, which then loads Level2.
        Assert.True(Host.Press("btn_next"));
        Assert.True(RunUntil(() => Application.loadedLevelName == "Level2"));
    }

    [Fact]
    public void ALostLastLevelGivesATipDisablesNextAndItsButtonsRetryOrGoToTheMenu()
    {
        StartGame();
        GameManager manager = EnterLevel(3);
        // SetGameOver with both boxes intact gives a loss, and the result panel shows within 2.5
        // seconds.
        manager.SetGameOver();
        Host.Run(2.5f);

        Assert.Equal("Try again", Text("txt_winloss"));
        Assert.StartsWith("Tip: ", Text("txt_info"));
        // On the last level the next button is greyed, and Press reports false for it.
        Assert.False(Host.Press("btn_next"));
        Assert.Equal(Color.grey, Named<Image>("btn_next").color);

        Host.Press("btn_retry");
        // Retry sets the retry flag and has already loaded Level2 by the time Press returns. No
        // wait comes before this check.
        Assert.True(SceneManager.Instance.IsRetry);
        Assert.Equal("Level2", Application.loadedLevelName);
        Host.Run(1f);
        Object.FindObjectOfType<GameManager>().SetGameOver();
        Host.Run(2.5f);
        Host.Press("btn_menu");
        Assert.True(RunUntil(() => Application.loadedLevelName == "MainMenu"));
    }

    [Fact]
    public void TheGameEndsOnceTheLastCatStopsWithNoBonusLeft()
    {
        StartGame();
        EnterLevel();
        List<GameCompletedEvent> completed = Heard<GameCompletedEvent>();
        List<NewCatEvent> loaded = Heard<NewCatEvent>();
        for (int cat = 0; cat < 3; cat++)
        {
            // Each round waits until the cat-th NewCatEvent has arrived and a Railgun exists, then
            // lets 1.5 seconds pass before firing the next cat.
            Assert.True(RunUntil(() => loaded.Count == cat && Object.FindObjectOfType<Railgun>() != null, 6f));
            Host.Run(1.5f);
            Fire(new Vector2(-100f, -400f));
            // No completion comes while a fired cat is still moving, not even after the last shot.
            Assert.Empty(completed);
        }

        Assert.True(RunUntil(() => completed.Count > 0, 8f));
        Assert.False(completed[0].GameWon);
        // All three cats were used, so the loss carries no bonus.
        Assert.Equal(0, completed[0].BonusScore);
    }

    [Fact]
    public void TheScoreGoalCountsBoxedCatsAndBreaksAndAddsItsBonusOnce()
    {
        StartGame();
        GameManager manager = EnterLevel();
        // A ScoreGoal is added to the level by hand and wired to the HUD texts, with a goal of one
        // box. The step lets it start before events are raised.
        ScoreGoal goal = manager.gameObject.AddComponent<ScoreGoal>();
        goal.scoreText = Named<Text>("txt_score");
        goal.boxText = Named<Text>("txt_goal");
        goal.boxGoal = 1;
        Host.Step();
        GameObject cat = manager.GetComponent<QueueManager>().remainingCats[0];

        // An object in a box that is not a queued cat adds its 10 points but does not count toward
        // the goal. The cat's 5 then reaches 1/1, for a score of 15.
        Events.instance.Raise(new ObjectInBox(GameObject.Find("Magnet"), 10, 3));
        Assert.Equal("0/1", Text("txt_goal"));
        Events.instance.Raise(new ObjectInBox(cat, 5, 3));
        Assert.Equal("1/1", Text("txt_goal"));
        Assert.Equal("Score: 15", Text("txt_score"));
        // Reaching the box count alone does not complete the goal; the ObjectDestroyed that
        // follows does.
        Assert.False(goal.GoalCompleted);

        Events.instance.Raise(new ObjectDestroyed(20));
        Assert.True(goal.GoalCompleted);
        goal.SetBonus = 1000;
        Events.instance.Raise(new GameCompletedEvent(true, 35, 1000));
        // Raising completion twice still adds the 1000 bonus once: 15 + 20 = 35, plus 1000, gives
        // 1035.
        Events.instance.Raise(new GameCompletedEvent(true, 35, 1000));
        Assert.Equal(1035, goal.score);
        Host.Step();
        // The boxed cat taken from the queue is destroyed within one step.
        Assert.False(cat);
    }

    [Fact]
    public void AHardHitOrWasHitStartsOnePullOfTheMetalAfterwhichTheMagnetIsUsed()
    {
        StartGame();
        EnterLevel();
        Magnet magnet = Named<Magnet>("Magnet");
        SpriteRenderer indicator = Named<SpriteRenderer>("MagnetIndicator");
        Rigidbody2D metal = Named<Rigidbody2D>("MetalBlock"), glass = Named<Rigidbody2D>("GlassBlock");
        Assert.False(indicator.enabled);
        // The magnet's indicator shows only after the transition-in event, with its cutoff already
        // above zero by 0.2 seconds later.
        Events.instance.Raise(new TransitionInCompletedEvent());
        Host.Run(0.2f);
        Assert.True(indicator.enabled);
        Assert.True(indicator.material.GetFloat("_CutOff1") > 0f);

        // WasHit(0.5) followed by a speed-5 projectile does not set off the pull, so the metal
        // block stays still.
        magnet.WasHit(0.5f);
        Launch(new Vector2(19f, 0f), new Vector2(5f, 0f));
        Host.Run(0.5f);
        Assert.Equal(0f, metal.velocity.x);

        SpriteRenderer ring = magnet.magnetPull.GetComponent<SpriteRenderer>();
        Assert.Equal(0f, ring.color.a);
        // WasHit(2) starts the pull. After a second the metal block moves toward +x and the ring
        // is partly faded in. The glass block is untouched, so only metal is pulled.
        magnet.WasHit(2f);
        Host.Run(1f);
        Assert.True(metal.velocity.x > 0.5f);
        Assert.InRange(ring.color.a, 0.1f, 0.9f);
        Assert.Equal(0f, glass.velocity.x);
        Assert.InRange(magnet.magnetPull.localScale.x, 1f, 5f);
        // By 2.2 seconds after the hit the pull is over. The magnet shows its used sprite and
        // smoke, and its indicator is hidden.
        Host.Run(1.2f);
        Assert.Equal("magnet-used", magnet.GetComponent<SpriteRenderer>().sprite.name);
        Assert.NotNull(GameObject.Find("MagnetSmoke(Clone)"));
        Assert.False(indicator.enabled);
    }

    [Fact]
    public void AHitOverSpeedSevenOrADelayedActivationAlsoPulls()
    {
        StartGame();
        EnterLevel();
        Magnet magnet = Named<Magnet>("Magnet");
        // A projectile at speed 8, which is over the magnet's threshold of seven, starts the pull
        // by itself, with no WasHit call.
        Launch(new Vector2(19f, 0f), new Vector2(8f, 0f));
        Host.Run(0.5f);
        Assert.True(magnet.magnetPull.localScale.x > 1.5f);

        Application.LoadLevel(2);
        Host.Run(0.5f);
        magnet = Named<Magnet>("Magnet");
        // DelayedActivate holds the ring at unit scale for at least 1.9 seconds and has started
        // the pull by 2.1 seconds.
        magnet.DelayedActivate();
        Host.Run(1.9f);
        Assert.Equal(Vector3.one, magnet.magnetPull.localScale);
        Host.Run(0.2f);
        Assert.True(magnet.magnetPull.localScale.x > 1.5f);
    }

    [Fact]
    public void AListenerAddedTwiceHearsOnceAndRemovedHearsNothing()
    {
        int heard = 0;
        Events.EventDelegate<HelpRequested> listener = e => heard++;
        Events.instance.AddListener(listener);
        // Adding the same delegate twice registers it once, so the first Raise counts 1 and, after
        // removal, the second Raise adds nothing.
        Events.instance.AddListener(listener);
        Events.instance.Raise(new HelpRequested());
        Events.instance.RemoveListener(listener);
        Events.instance.Raise(new HelpRequested());
        Assert.Equal(1, heard);
    }

    [Fact]
    public void TheLogFileAppendsOnlyUnwrittenEventsOrRewritesThemAll()
    {
        // A unique temporary file keeps test runs from sharing a log file. It is deleted at the
        // end.
        string path = Path.Combine(Path.GetTempPath(), "game-tests-log-" + System.Guid.NewGuid().ToString("N") + ".txt");
        EventLogger.instance.LogEvent(new LoadMapLogEvent("Level1"));
        EventLogger.instance.OutputLogfile(path);
        int written = File.ReadAllLines(path).Length;
        EventLogger.instance.LogEvent(new CatFiredLogEvent("Classical Cat", Vector3.right, 1.5f));
        // The second output without the rewrite flag appends only the one event logged since the
        // first output.
        EventLogger.instance.OutputLogfile(path);

        string[] lines = File.ReadAllLines(path);
        Assert.Equal(written + 1, lines.Length);
        Assert.EndsWith("CTFRE\tClassical Cat\tVector:(1.0, 0.0, 0.0)\tStrength1.5", lines[lines.Length - 1]);
        // With the rewrite flag the file is rewritten with every logged event, so its line count
        // equals the sum of the three event types logged so far.
        EventLogger.instance.OutputLogfile(path, true);
        int all = EventLogger.instance.GetLogEventCount<LoadMapLogEvent>() + EventLogger.instance.GetLogEventCount<CatFiredLogEvent>() + EventLogger.instance.GetLogEventCount<LevelCompletedLogEvent>();
        Assert.Equal(all, File.ReadAllLines(path).Length);
        File.Delete(path);
    }

    [Fact]
    public void TheBackgroundAndTheMaterialsAreAppliedToTheLevel()
    {
        StartGame();
        EnterLevel();
        BackgroundManager backgrounds = Object.FindObjectOfType<BackgroundManager>();
        SpriteRenderer floor = Named<SpriteRenderer>("Floor");
        // The level starts on the first background. Switching to WHITEBOARD shows the second
        // background and swaps the floor sprite, and NMR_LAB brings back the first.
        Assert.True(backgrounds.m_Backgrounds[0].m_gameObject.activeSelf);
        Assert.False(backgrounds.m_Backgrounds[1].m_gameObject.activeSelf);
        Assert.Equal("ground_optics_lab", floor.sprite.name);
        backgrounds.ChangeBackground(BackgroundManager.BackgroundType.WHITEBOARD);
        Assert.True(backgrounds.m_Backgrounds[1].m_gameObject.activeSelf);
        Assert.Equal("ground_whiteboard", floor.sprite.name);
        backgrounds.ChangeBackground(BackgroundManager.BackgroundType.NMR_LAB);
        Assert.True(backgrounds.m_Backgrounds[0].m_gameObject.activeSelf);

        // The metal block's sprite, collider size, mass, damage modifier, score, points sprite and
        // impact sound all reflect its material and size.
        LevelObject metal = Named<LevelObject>("MetalBlock");
        Assert.Equal("metal-2", metal.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(new Vector2(1.95f, 1.95f), metal.GetComponent<BoxCollider2D>().size);
        Assert.Equal(12f, metal.GetComponent<Rigidbody2D>().mass);
        Assert.Equal(0.5f, metal.m_DamageModifier);
        Assert.Equal(400, metal.score);
        Assert.Equal("points-2", metal.DestructSprite.name);
        Assert.Equal("metal-impact", metal.audioImpact.name);
        LevelObject glass = Named<LevelObject>("GlassBlock");
        Assert.Equal(100, glass.score);
        // Resizing the glass block to ONE_X_ONE and reapplying all materials halves its score from
        // 100 to 50.
        glass.m_MaterialSize = MaterialManager.MaterialSize.ONE_X_ONE;
        Object.FindObjectOfType<MaterialManager>().UpdateAllLevelObjects();
        Assert.Equal(50, glass.score);
        Assert.Equal("KittenBox_1", Named<SpriteRenderer>("KittenBox_1").sprite.name);
    }

    [Fact]
    public void TheSmallBehavioursFloatSpringBounceAndDrawTheirGizmos()
    {
        StartGame();
        Transform title = GameObject.Find("translate:title").transform;
        // The title floats 5 units from (640, 660) at the moment it is read.
        Assert.Equal(5f, Vector3.Distance(new Vector3(640f, 660f, 0f), title.position), 3);
        EnterLevel();

        NumericSpringingTest spring = new GameObject("Spring").AddComponent<NumericSpringingTest>();
        GameObject ball = new GameObject("Ball");
        ball.transform.position = new Vector3(0f, -2.5f, 0f);
        ball.AddComponent<Rigidbody2D>().gravityScale = 0f;
        ball.AddComponent<BoxCollider2D>();
        BounceTest bounce = ball.AddComponent<BounceTest>();
        bounce.InitialDirection = new Vector3(1f, -1f, 0f);
        bounce.InitialForce = 3f;
        // The bounce ball starts 2.5 below centre and heads down and right. Within a second its
        // velocity becomes exactly (3, 0) and stays so.
        Assert.True(RunUntil(() => ball.GetComponent<Rigidbody2D>().velocity == new Vector2(3f, 0f), 1f));
        Assert.Contains("line (0.8, -3.5, 0.0) (0.8, -2.5, 0.0) RGBA(1.000, 0.000, 0.000, 1.000)", Host.DrawGizmos());
        Host.Run(1f);
        // The spring moves to x = 2 at first and to x = 5 after the click, each within a second.
        Assert.Equal(2f, spring.transform.position.x, 2);
        Assert.Equal(new Vector2(3f, 0f), ball.GetComponent<Rigidbody2D>().velocity);
        Click(new Vector2(640f, 600f));
        Host.Run(1f);
        Assert.Equal(5f, spring.transform.position.x, 2);

        List<string> gizmos = Host.DrawGizmos();
        Assert.Contains("line (-12.0, 46.0, 0.0) (-12.0, -54.0, 0.0) RGBA(1.000, 0.000, 0.000, 1.000)", gizmos);
        Assert.Contains("sphere (21.0, 0.0, 0.0) r6 RGBA(1.000, 0.000, 0.000, 1.000)", gizmos);
    }
}
