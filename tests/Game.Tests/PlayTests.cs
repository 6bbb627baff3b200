using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>A level played through the railgun, the cats, the cameras and the HUD (jobs 5 to 9 and 15 to 19).</summary>
public class PlayTests : GameTest
{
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
        Assert.Equal(new[] { "PhotonCat(Clone)", "SuperpositionCat(Clone)" }, queue.ConvertAll(c => c.name));
        Assert.True(queue[0].transform.position.x > queue[1].transform.position.x);
        Assert.Equal("Classical Cat", Text("txt_cat_name"));
        Assert.Equal(first.transform.position, GameObject.Find("ClickIndicator(Clone)").transform.position);
        float lowest = queue[1].transform.position.y, highest = lowest;
        for (int i = 0; i < 60; i++)
        {
            Host.Step();
            highest = Mathf.Max(highest, queue[1].transform.position.y);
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

        Host.SetMouse(start, true);
        Host.Step();
        Host.SetMouse(start + new Vector2(-150f, -60f), true);
        Host.Run(0.2f);
        Assert.True(chair.position.x < launch.x - 0.5f);
        Assert.InRange(rails.eulerAngles.z, 5f, 90f);
        List<CatapultFiredEvent> fired = Heard<CatapultFiredEvent>();
        Host.SetMouse(start + new Vector2(-150f, -60f), false);
        Assert.True(RunUntil(() => fired.Count > 0, 1f));

        GameObject cat = fired[0].Cats[0];
        Assert.Equal("ClassicCat(Clone)", cat.name);
        Assert.True(cat.GetComponent<Rigidbody2D>().velocity.x > 10f);
        Assert.Equal(logged + 1, EventLogger.instance.GetLogEventCount<CatFiredLogEvent>());
        Assert.Equal(0.8f, Time.timeScale);
        Assert.NotNull(GameObject.Find("OffscreenArrow(Clone)"));
        Host.Run(0.5f);
        Assert.InRange(Camera.main.transform.position.x, cat.transform.position.x - 1.5f, cat.transform.position.x + 1.5f);
    }

    [Fact]
    public void AShortPullPutsTheCatBackAndAnIdleRailgunShowsItsHintArrow()
    {
        StartGame();
        EnterLevel();
        List<CatapultFiredEvent> fired = Heard<CatapultFiredEvent>();
        Transform start = GameObject.Find("StartPosition").transform;
        Assert.Equal(Vector3.one * 4f, GameObject.Find("OffscreenArrow(Clone)").transform.localScale);

        Host.SetMouse(ScreenPoint(start.position), true);
        Host.Run(0.3f);
        Drag(ScreenPoint(start.position), ScreenPoint(start.position) + new Vector2(-30f, 0f));
        Host.Run(0.5f);

        Assert.Empty(fired);
        Assert.Null(GameObject.Find("OffscreenArrow(Clone)"));
        Assert.Equal(GameObject.Find("LaunchPoint").transform.position, GameObject.Find("Chair").transform.position);
        Assert.Equal(start.position, CatNamed("ClassicCat").transform.position);
        Host.Run(3f);
        Assert.NotNull(GameObject.Find("OffscreenArrow(Clone)"));
    }

    [Fact]
    public void TheCatTurnsAlongItsFlightContactsOnceLoadsTheNextCatAndStopsAtTheBoundary()
    {
        StartGame();
        EnterLevel();
        List<CatMadeFirstContactEvent> contacts = Heard<CatMadeFirstContactEvent>();
        List<NewCatEvent> loaded = Heard<NewCatEvent>();
        List<CatStoppedMovingEvent> stopped = Heard<CatStoppedMovingEvent>();
        GameObject cat = Fire(new Vector2(-300f, 0f))[0].Cats[0];
        Host.Run(0.2f);
        Vector2 velocity = cat.GetComponent<Rigidbody2D>().velocity;
        Assert.Equal(Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg + 360f, cat.transform.eulerAngles.z, 0);
        Assert.True(cat.transform.localScale.x > 1.05f);

        Assert.True(RunUntil(() => contacts.Count > 0, 3f));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("PhotonCat(Clone)", loaded[0].NewCat.name);
        Assert.True(RunUntil(() => stopped.Count > 0, 30f));
        Host.Step();

        Assert.Single(contacts);
        Assert.Same(cat, stopped[0].Cat);
        Assert.False(cat);
        Assert.NotNull(GameObject.Find("Dust(Clone)"));
    }

    [Fact]
    public void APhotonCatFliesWithoutGravityAndBouncesAtItsLaunchSpeed()
    {
        StartGame();
        EnterLevel();
        Fire(new Vector2(-300f, 0f));
        Assert.True(RunUntil(() => CatNamed("PhotonCat").m_catState == BaseCat.CatState.Loaded, 3f));
        Host.Run(1f);

        Rigidbody2D photon = Fire(new Vector2(-300f, 150f))[0].Cats[0].GetComponent<Rigidbody2D>();
        Vector2 launch = photon.velocity;
        Host.Run(0.2f);
        Assert.Equal(0f, photon.gravityScale);
        Assert.Equal(launch, photon.velocity);
        Assert.True(RunUntil(() => Vector2.Angle(launch, photon.velocity) > 10f, 3f));
        Assert.Equal(launch.magnitude, photon.velocity.magnitude, 3);
    }

    [Fact]
    public void ASuperpositionCatIsFiredWithCopiesTurnedAlternatelyEachWithItsArrow()
    {
        StartGame();
        EnterLevel(3);
        GameObject[] cats = Fire(new Vector2(-300f, 0f))[0].Cats;
        Vector2[] velocities = System.Array.ConvertAll(cats, c => c.GetComponent<Rigidbody2D>().velocity);

        Assert.Equal(3, cats.Length);
        Assert.Equal(-5f, Vector2.Angle(velocities[0], velocities[1]) * System.Math.Sign(velocities[1].y - velocities[0].y), 2);
        Assert.Equal(5f, Vector2.Angle(velocities[0], velocities[2]) * System.Math.Sign(velocities[2].y - velocities[0].y), 2);
        Assert.Equal(3, System.Array.FindAll(Object.FindObjectsOfType<OffscreenIndicator>(), a => a.m_FollowTarget != null).Length);
    }
}
