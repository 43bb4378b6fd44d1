// The start, doing Unity's part: builds the scenes, plays a fixed run, a line a job, until Escape.
// The mouse is pinned: at (0, 0) but for a frame's move.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// Scene builders for the stub SceneManager, plus helpers that drive frames and input. Main and the
/// tests reach the level's objects only through GameObject.Find, so each name must stay unique
/// within a scene.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The array order is the build index: LoadScene(0) runs Splash and LoadScene(1) runs Level,
    /// which JobTests relies on.
    /// </summary>
    public static void Register() => SceneManager.scenes = new Action[] { Splash, Level };

    /// <summary>
    /// The splash scene holds only a SceneChange. Main frames it until a Station appears, which the
    /// tests expect just after 3 s.
    /// </summary>
    static void Splash() => new GameObject("Splash").AddComponent<SceneChange>();

    public static void Level()
    {
        var station = Make("Station");
        station.AddComponent<SpaceStation>();
        station.AddComponent<Rigidbody>();

        var body = Make("Player");
        body.AddComponent<Rigidbody>();
        var player = body.AddComponent<Player>();
        player.mouseLookSens = 0.1f;
        player.cam = Make("Camera", body);
        // Holder sits under the camera and is tagged OD while empty. The tests expect NOD while it
        // carries something, and Click touches pickables against it.
        Make("Holder", player.cam, "OD").transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        Make("Feet", body, "Feet");
        player.sd = Make("Side", body);
        // A yaw of 90 turns Side's forward from +Z to +X. The -90 pitch on Jump below turns its
        // forward from +Z to +Y, straight up.
        player.sd.transform.Rotate(0, 90, 0);
        player.jd = Make("Jump", body);
        player.jd.transform.Rotate(-90, 0, 0);
        // Set after the children are attached, so they keep their local offsets and move with the
        // body. The tests expect R to bring the player back to this (0, 1, 0).
        body.transform.position = new Vector3(0, 1, 0);
        player.time = Make("Timer").AddComponent<Text>();
        player.gdc = Make("gdc");
        player.gdc2 = Make("gdc2", player.gdc);
        player.gdc2.transform.Rotate(-90, 0, 0);
        player.bathroomDoor = Make("BathroomDoor");
        // PW is a tagged child of Switch, and the switch test expects touching it to remove Switch
        // along with the bathroom door.
        Make("PW", Make("Switch"), "PW");

        var mirror = Make("Mirror").AddComponent<Mirror>();
        player.mirror = mirror.gameObject;
        (mirror.player, mirror.lightReflect, mirror.mirrorLight) = (body, true, Make("MirrorLight", mirror.gameObject));
        // Main later stands the player at (2, 1, 8.5), close to this spot, to see the mirror turn
        // and its light come on.
        mirror.transform.position = new Vector3(3, 1.5f, 8);

        Make("SpinningLight").AddComponent<Light>();
        // The tests expect a yaw of 2.5 degrees in one 0.25 s frame, that is 10 × 0.25.
        Make("Planet").AddComponent<Planet>().spinSpeed = 10;

        var objects = Make("Objects");
        Pickable("Box", objects).transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        var key = Pickable("Key", objects);
        (key.key, key.doorTag) = (true, "Door");
        // Tagged Door to match the key's doorTag, so this is the trigger that key opens.
        Make("DoorTrigger", Make("Door"), "Door");
        var fixer = Pickable("Fixer", objects);
        (fixer.fixer, fixer.doorTag) = (true, "Broken");
        // The fixer's doorTag Broken is the tag of LightTrigger below, not of any door.
        var broken = Make("BrokenLight");
        // Named in full because a bare Light, like the bare Object in Pickable, resolves first to
        // a type in the global namespace, ahead of the using directive.
        broken.AddComponent<UnityEngine.Light>();
        Make("LightTrigger", broken, "Broken");
        (fixer.l1, fixer.l2) = (Make("Sparks", broken), Make("Glow", broken));
        // Glow starts inactive, so GameObject.Find cannot see it until the fixer is used; the
        // fixer test keeps its l2 reference for that reason.
        fixer.l2.SetActive(false);
    }

    /// <summary>
    /// Every made object gets a Collider, so Touch's GetComponent&lt;Collider&gt;() finds one on
    /// any of them. A null parent leaves the object at the root.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, string tag = "Untagged")
    {
        var made = new GameObject(name) { tag = tag };
        made.transform.SetParent(parent?.transform);
        made.AddComponent<Collider>();
        return made;
    }

    /// <summary>
    /// Object here is the global-namespace pickable script, not UnityEngine.Object, because global
    /// types win over the using directive. Each pickable gets its own Rigidbody, which the tests
    /// expect to be taken off while held.
    /// </summary>
    static Object Pickable(string name, GameObject parent)
    {
        var made = Make(name, parent);
        made.AddComponent<Rigidbody>();
        return made.AddComponent<Object>();
    }

    // The physics' part in a frame: a trigger message about the other's collider.
    public static Action Touch(GameObject toucher, string message, GameObject other) =>
        () => toucher.SendMessage(message, other.GetComponent<Collider>());

    // One 0.25 s frame; with keys held (GetKey) or pressed (GetKeyDown, GetMouseButtonDown).
    public static void Frame(Action triggers = null) => Application.Frame(0.25f, triggers);
    /// <summary>
    /// Keys are held for exactly one frame. ExceptWith afterwards also drops any of them that were
    /// already held before the call.
    /// </summary>
    public static void Hold(params string[] keys) { Input.held.UnionWith(keys); Frame(); Input.held.ExceptWith(keys); }
    /// <summary>
    /// Application.Frame clears Input.down at the end of the frame, so a press lasts one frame with
    /// no undoing needed here.
    /// </summary>
    public static void Press(string key, Action triggers = null) { Input.down.Add(key); Frame(triggers); }
    /// <summary>
    /// A right mouse button press, with the pickable touching Holder inside the same frame, between
    /// FixedUpdate and Update.
    /// </summary>
    public static void Click(GameObject pickable) => Press("mouse 1", Touch(pickable, "OnTriggerStay", GameObject.Find("Holder")));
}

static class Example
{
    static GameObject Find(string name) => GameObject.Find(name);
    static bool Gone(string name) => Find(name) == null;
    /// <summary>
    /// Unlike Scenes.Touch, this runs a whole frame with the trigger message in it.
    /// </summary>
    static void Touch(GameObject toucher, string message, string other) => Frame(Scenes.Touch(toucher, message, Find(other)));
    static void Say(string line) => Console.WriteLine(line);

    static void Main()
    {
        Scenes.Register();
        // Starts at the splash; the loop then frames in 0.25 s steps until the level's Station
        // exists.
        SceneManager.LoadScene(0);
        while (Gone("Station")) Frame();
        Say($"splash: level at {Time.time} s");
        GameObject station = Find("Station"), body = Find("Player"), holder = Find("Holder"), box = Find("Box"), mirror = Find("Mirror");
        var player = body.GetComponent<Player>();
        var pushed = station.GetComponent<Rigidbody>();
        // Chained assignment makes position and velocity both (5, 0, 0), so the next line shows
        // what one frame does to each.
        station.transform.position = pushed.velocity = new Vector3(5, 0, 0);
        Frame();
        Say($"station pushed: at {station.transform.position}, velocity {pushed.velocity}");
        Touch(station, "OnTriggerEnter", "Feet");
        Say($"feet land: tg {player.tg}");
        // Ten still frames, after which the tests expect mouse look to begin.
        for (int i = 0; i < 10; i++) Frame();
        Input.mousePosition = new Vector3(100, 50, 0);
        Frame();
        // Back to (0, 0), so only that one frame sees the move.
        Input.mousePosition = default;
        Say($"mouse by (100, 50): yaw {body.transform.rotation.eulerAngles.y}, camera pitch {player.cam.transform.rotation.eulerAngles.x}");
        // A Stay message, then an Exit message, for the feet, each followed by one frame holding w
        // and space, to show velocity on and off the ground.
        foreach (var feet in new[] { "OnTriggerStay", "OnTriggerExit" })
        {
            Touch(station, feet, "Feet");
            Scenes.Hold("w", "space");
            Say($"w, space at tg {player.tg}: velocity {body.GetComponent<Rigidbody>().velocity}");
        }
        // The key is picked up first, then touched against its door trigger in a frame of its own.
        Scenes.Click(Find("Key"));
        Touch(Find("Key"), "OnTriggerStay", "DoorTrigger");
        Say($"key to its door: door gone {Gone("Door")}, key gone {Gone("Key")}, holder {holder.tag}");
        Scenes.Click(box);
        Console.Write($"box picked up: in {box.transform.parent.gameObject.name}, holder {holder.tag}; ");
        // A frame with no press between pick-up and throw, since Input.down empties after each
        // frame and the next right click throws.
        Frame();
        Scenes.Press("mouse 1");
        Say($"thrown: velocity {box.GetComponent<Rigidbody>().velocity}, in {box.transform.parent.gameObject.name}");
        Touch(Find("Fixer"), "OnTriggerStay", "LightTrigger");
        Say($"fixer: light {Find("BrokenLight").GetComponent<UnityEngine.Light>().color}, l1 gone {Gone("Sparks")}, l2 on {Find("Glow").activeSelf}");
        // x values of -7 and -5 fall on either side of -6, where the tests expect the mirror to
        // switch off to the west.
        foreach (var x in new[] { -7, -5 })
        {
            body.transform.position = new Vector3(x, 1, 0);
            Frame();
            Say($"player at x {x}: mirror on {mirror.activeSelf}");
        }
        body.transform.position = new Vector3(2, 1, 8.5f);
        Frame();
        Say($"player by the mirror: mirror turned {mirror.transform.rotation.eulerAngles}, light on {Find("MirrorLight").activeSelf}");
        foreach (var spinner in new[] { Find("SpinningLight").transform, Find("Planet").transform })
        {
            // Yaw taken before one frame, to print the turn a single 0.25 s step makes.
            var yaw = spinner.rotation.eulerAngles.y;
            Frame();
            Say($"{spinner.gameObject.name} in 0.25 s: yaw {yaw} -> {spinner.rotation.eulerAngles.y}");
        }
        Touch(body, "OnTriggerEnter", "PW");
        Say($"switch: gravity {Physics.gravity}, forward {body.transform.forward}, bathroom door gone {Gone("BathroomDoor")}, switch gone {Gone("Switch")}");
        // z of 17 is past 16.5, where the timer shows the run time.
        body.transform.position = new Vector3(0, 1, 17);
        Frame();
        Say($"z > 16.5: timer {player.time.text}");
        // R reloads the level, so the player is found again; body from above still names the old,
        // removed object.
        Scenes.Press("r");
        Say($"R: player back at {Find("Player").transform.position}");
        while (!Application.quitAsked) Scenes.Hold("escape");
        Say($"Escape: quit at {Time.time} s");
    }
}
