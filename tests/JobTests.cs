// A test a job on example/'s level, each from a fresh level at time 0.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Scenes;

public class JobTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every one. It resets the
    /// static time, mouse and cursor state that earlier tests change, then loads the level (index
    /// 1) directly, skipping the splash.
    /// </summary>
    public JobTests()
    {
        (Time.time, Input.mousePosition, Cursor.visible) = (0, default, true);
        Scenes.Register();
        SceneManager.LoadScene(1);
    }

    static GameObject Find(string name) => GameObject.Find(name);
    static Transform Body => Find("Player").transform;
    /// <summary>
    /// Invokes the trigger at once, outside any frame, unlike Example's Touch, which wraps it in a
    /// frame.
    /// </summary>
    static void Touch(string toucher, string message, string other) => Scenes.Touch(Find(toucher), message, Find(other))();

    [Fact]
    public void SplashHandsOverAfterThreeSeconds()
    {
        // Splash again. At 0.25 s a frame, the loop below runs 12 frames to time 3, when the
        // station must still be missing; it must appear on the next frame.
        SceneManager.LoadScene(0);
        while (Time.time < 3) Frame();
        Assert.Null(Find("Station"));
        Frame();
        Assert.NotNull(Find("Station"));
    }

    [Fact]
    public void StationIsPutBackAtTheOrigin()
    {
        var station = Find("Station");
        // Chained, so both become (1, 2, 3), and one frame must zero both.
        station.transform.position = station.GetComponent<Rigidbody>().velocity = new Vector3(1, 2, 3);
        Frame();
        Assert.True(station.transform.position == default && station.GetComponent<Rigidbody>().velocity == default);
    }

    [Fact]
    public void OnlyFeetCountOnTheRootPlayer()
    {
        // A touch on Holder leaves tg at 0; Feet entering sets 1, and leaving sets 0 again.
        foreach (var (message, other, tg) in new[] { ("OnTriggerEnter", "Holder", 0), ("OnTriggerEnter", "Feet", 1), ("OnTriggerExit", "Feet", 0) })
        {
            Touch("Station", message, other);
            Assert.Equal(tg, Body.GetComponent<Player>().tg);
        }
    }

    /// <summary>
    /// SpinningLight must turn 90 degrees in one 0.25 s frame. Planet must turn 2.5, its spinSpeed
    /// of 10 times the 0.25 s step.
    /// </summary>
    [Theory]
    [InlineData("SpinningLight", 90)]
    [InlineData("Planet", 2.5)]
    public void SpinsAboutItsY(string name, double degrees)
    {
        Frame();
        Assert.Equal(degrees, Find(name).transform.rotation.eulerAngles.y, 3);
    }

    [Fact]
    public void MouseLooksFromTheOriginTakenAfterStillFramesUnlessTestMode()
    {
        // A 30 degree yaw survives ten still frames; the eleventh resets the body to face +Z and
        // hides the cursor.
        Body.Rotate(0, 30, 0);
        for (int i = 0; i < 10; i++) Frame();
        Assert.Equal(30, Body.rotation.eulerAngles.y, 3);
        Frame();
        Assert.True(Body.forward == new Vector3(0, 0, 1) && !Cursor.visible);
        // 50 pixels times mouseLookSens 0.1 gives 5 degrees of yaw.
        Input.mousePosition = new Vector3(50, 0, 0);
        Frame();
        Assert.Equal(5, Body.rotation.eulerAngles.y, 3);
        foreach (var up in new[] { 100, 750 }) // looks up 10 degrees, then 75 more is undone
        {
            Input.mousePosition = new Vector3(0, up, 0);
            Frame();
            // 350 is -10 degrees of pitch in the [0, 360) range that eulerAngles uses.
            Assert.Equal(350, Find("Camera").transform.rotation.eulerAngles.x, 3);
        }
        // A fresh level with testMode on: twelve frames, past the eleventh, must leave the cursor
        // shown and the camera facing +Z.
        SceneManager.LoadScene(1);
        (Body.GetComponent<Player>().testMode, Cursor.visible) = (true, true);
        for (int i = 0; i < 12; i++) Frame();
        Assert.True(Cursor.visible && Find("Camera").transform.forward == new Vector3(0, 0, 1));
    }

    [Fact]
    public void GroundedWalksAndJumpsAirborneSteersAtAQuarter()
    {
        Touch("Station", "OnTriggerEnter", "Feet");
        Scenes.Hold("w", "d", "space");
        // Grounded, with w, d and space held for one frame.
        Assert.True(Body.GetComponent<Rigidbody>().velocity == new Vector3(0.625f, 2.5f, 0.625f));
        Touch("Station", "OnTriggerExit", "Feet");
        Scenes.Hold("w", "d", "space");
        // Airborne, the same keys add 0.15625 to x and z, a quarter of 0.625, and leave y at 2.5.
        Assert.True(Body.GetComponent<Rigidbody>().velocity == new Vector3(0.78125f, 2.5f, 0.78125f));
    }

    [Fact]
    public void EscapeQuitsAndRLoadsTheLevelAfresh()
    {
        Scenes.Hold("escape");
        Assert.True(Application.quitAsked);
        // Body looks the player up on each use, so after the reload it reads the new player, not
        // this moved one.
        Body.position = new Vector3(5, 1, 5);
        Scenes.Press("r");
        Assert.True(Body.position == new Vector3(0, 1, 0));
    }

    [Fact]
    public void MirrorIsHiddenWestOfMinusSix()
    {
        var mirror = Find("Mirror");
        foreach (var x in new[] { -7, -5 })
        {
            Body.position = new Vector3(x, 1, 0);
            Frame();
            // Visible only at x > -6, so off at -7 and on at -5.
            Assert.Equal(x > -6, mirror.activeSelf);
        }
    }

    [Fact]
    public void TimerShowsTheRunTimeOnce()
    {
        Frame();
        Body.position = new Vector3(0, 1, 17);
        // After the first frame Time.time is 0.25, and a 125.5 s step takes it to 125.75. The
        // expected 2:5.5 is those 125.5 s as minutes and seconds, and the extra 1 s step must not
        // change the text.
        foreach (var step in new[] { 125.5f, 1 })
        {
            Application.Frame(step);
            Assert.Equal("2:5.5", Find("Timer").GetComponent<UnityEngine.UI.Text>().text);
        }
    }

    [Fact]
    public void PowerSwitchTurnsGravityAndThePlayer()
    {
        Find("gdc").transform.position = Body.position;
        Touch("Player", "OnTriggerEnter", "PW");
        Assert.True(Physics.gravity == new Vector3(0, 0, 0.4f));
        Body.Rotate(-90, 0, 0); // forward turns to where up was
        Assert.True(Body.forward == new Vector3(0, 0, -1));
        Assert.True(Find("BathroomDoor") == null && Find("Switch") == null);
    }

    [Fact]
    public void MirrorTurnsBackAtThePlayerAndLightsOnlyNearIt()
    {
        var mirror = Find("Mirror").transform;
        var light = Find("MirrorLight");
        // Offsets from the mirror of length 2, 3.1 and about 3.10 (√9.62); only the first may
        // light it.
        foreach (var (x, y, z, lit) in new[] { (1f, -1.41421356f, 1f, true), (3.1f, 0f, 0f, false), (2.9f, 0f, 1.1f, false) })
        {
            Body.position = mirror.position + new Vector3(x, y, z);
            Frame();
            Assert.Equal(lit, light.activeSelf);
            if (y < 0) Assert.True(mirror.rotation.eulerAngles == new Vector3(315, 135, 0)); // looked at (45, 45, 0)
        }
    }

    [Fact]
    public void RightClickPicksUpThenThrowsAndABusyHolderTakesNothing()
    {
        GameObject box = Find("Box"), holder = Find("Holder");
        // Non-default body settings follow, which the thrown box must get back when it is given a
        // Rigidbody again.
        var body = box.GetComponent<Rigidbody>();
        (body.mass, body.drag, body.angularDrag) = (3, 0.5f, 0.2f);
        var size = box.transform.localScale;
        Scenes.Click(box);
        // Held means parented to Holder at its exact position, with world scale unchanged despite
        // Holder's 0.5 scale.
        Assert.True(box.transform.parent == holder.transform && box.transform.position == holder.transform.position && box.transform.lossyScale == size);
        Assert.True(box.GetComponent<Rigidbody>() == null && holder.tag == "NOD");
        // A second click while busy leaves the box held and the key on the ground with its
        // Rigidbody.
        Scenes.Click(Find("Key"));
        Assert.True(box.transform.parent == holder.transform && Find("Key").GetComponent<Rigidbody>() != null);
        Scenes.Press("mouse 1");
        body = box.GetComponent<Rigidbody>();
        // Thrown along the camera's forward at speed 3, spinning at 360 on each axis.
        Assert.True(body.velocity == Find("Camera").transform.forward * 3 && body.angularVelocity == new Vector3(360, 360, 360));
        Assert.Equal((3f, 0.5f, 0.2f, "OD", "Objects"), (body.mass, body.drag, body.angularDrag, holder.tag, box.transform.parent.gameObject.name));
        Assert.True(box.transform.localScale == size);
    }

    [Fact]
    public void CarriedKeyOpensOnlyItsDoor()
    {
        Scenes.Click(Find("Key"));
        // LightTrigger carries the Broken tag, not Door, so the key must leave the door in place.
        Touch("Key", "OnTriggerStay", "LightTrigger");
        Assert.NotNull(Find("Door"));
        Touch("Key", "OnTriggerStay", "DoorTrigger");
        Assert.True(Find("Door") == null && Find("Key") == null && Find("Holder").tag == "OD");
    }

    [Fact]
    public void FixerRepairsTheBrokenLight()
    {
        // Taken before use because Glow starts inactive and Find cannot see it.
        var l2 = Find("Fixer").GetComponent<Object>().l2;
        Scenes.Click(Find("Fixer"));
        Touch("Fixer", "OnTriggerStay", "LightTrigger");
        Assert.Equal(Color.green, Find("BrokenLight").GetComponent<UnityEngine.Light>().color);
        Assert.True(Find("Sparks") == null && l2.activeSelf && Find("LightTrigger") == null && Find("Fixer") == null && Find("Holder").tag == "OD");
    }
}
