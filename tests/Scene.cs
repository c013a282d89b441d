// Builds the objects each screen's scripts look up by name (no scene files; art and sounds are
// blank), and feeds input to the engine stand-in.
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Scene
{
    /// <summary>
    /// Runs at the start of each test, since the tests share static engine state and run one at a
    /// time. A 1000 by 1000 screen puts a camera at x/y 0 over pixel (500, 500), which Px relies
    /// on. Each call gets a fresh temporary data folder, and the shape ids, flash flag and bug
    /// counters go back to their starting values.
    /// </summary>
    public static void Reset()
    {
        EngineHost.Clear();
        Screen.width = Screen.height = 1000;
        Application.platform = RuntimePlatform.LinuxPlayer;
        Application.persistentDataPath = Directory.CreateTempSubdirectory("letters-game").FullName;
        GameAttributes.current_shape_id = GameAttributes.previous_shape_id = 1;
        CameraFlash.doingFlash = false;
        Bug.bugCount = 0;
        BugWord.currentBugWord = 0;
    }

    // The screen point of a world point, for a camera at x/y 0: 100 pixels a unit.
    public static Vector3 Px(float x, float y) => new Vector3(500 + 100 * x, 500 + 100 * y);
    /// <summary>
    /// Reads the world position, so an object placed under a parent maps to where it actually sits.
    /// </summary>
    public static Vector3 Px(GameObject go) => Px(go.transform.position.x, go.transform.position.y);

    /// <summary>
    /// The position is set after the parent, so x, y and z are world coordinates, not offsets from
    /// the parent.
    /// </summary>
    public static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    public static GameObject Box(GameObject go, float w, float h, float d = 1, bool trigger = false)
    {
        var box = Add<BoxCollider>(go);
        box.size = new Vector3(w, h, d);
        box.isTrigger = trigger;
        return go;
    }

    /// <summary>
    /// The button stands at z -1 with a 1 by 1 collider, and its selected-icon-button child starts
    /// inactive.
    /// </summary>
    public static GameObject Button(string name, float x, float y, GameObject parent = null)
    {
        var go = Box(Make(name, parent, x, y, -1), 1, 1);
        Add<SpriteRenderer>(go);
        Make("selected-icon-button", go).SetActive(false);
        return go;
    }

    public static AudioClip Clip(string name) => new AudioClip(name, 1f);
    /// <summary>
    /// Each sprite is blank; a count of 0 gives an empty array.
    /// </summary>
    public static Sprite[] Sprites(int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = new Sprite();
        return sprites;
    }

    /// <summary>
    /// The animated-black-screen child starts inactive, next to the loading-menu child the script
    /// is handed.
    /// </summary>
    public static GeneralObject General()
    {
        var go = Make("GeneralObject");
        var general = Add<GeneralObject>(go);
        general.loadingMenu = Make("loading-menu", go);
        Add<Animator>(Make("animated-black-screen", go)).gameObject.SetActive(false);
        return general;
    }

    public static Camera Cam(float z = -10) => Add<Camera>(Make("Main Camera", null, 0, 0, z));

    /// <summary>
    /// The tag is what TracingTests.Lines searches for when counting drawn strokes.
    /// </summary>
    public static GameObject LinePrefab()
    {
        var line = Make("line-render-carrier");
        line.tag = "line-render-carrier";
        Add<LineRenderer>(line);
        Add<LineRenderAttribites>(line);
        return EngineHost.Prefab(line);
    }

    // The letter train with its carriages 1..count; the chosen carriage is brought to x 0.
    public static Train Train(int count)
    {
        var go = Make("letters-train", null, 0, -3);
        Add<AudioSource>(go);
        var wheels = Add<TrainWheelsHandler>(Make("wheels", go, 0, -3.6f));
        Make("wheel", wheels.gameObject, 0, -3.6f);
        var letters = Make("train-letters", go, 0, -3);
        // Carriage i sits at x 1.5 * (i - 1), so three carriages stand at x 0, 1.5 and 3; its star
        // child is the sprite whose alpha marks the chosen letter.
        for (int i = 1; i <= count; i++)
        {
            var letter = Box(Make("train-letter", letters, 1.5f * (i - 1), -3), 1.4f, 1);
            var tl = Add<TrainLetter>(letter);
            tl.id = i;
            tl.RGBA = new[] { 255, 51, 0, 255 };
            Add<SpriteRenderer>(Make("star", letter, 1.5f * (i - 1), -3));
            Make("Bg", letter, 1.5f * (i - 1), -3);
        }
        Box(Make("train-follow-traget", null, 0, -5), 0.2f, 0.2f);
        Add<TrainStopPoint>(Box(Make("train-stop-point", null, 0, -5), 0.5f, 0.5f, 1, true));
        // The first limit is parented to the train at x 0, while the second stands on its own at x
        // 50.
        Add<TrainLimit>(Box(Make("train-limit1", go, 0, -8), 0.1f, 0.1f, 1, true)).limittype = TrainLimit.LimitType.LIMIT1;
        Add<TrainLimit>(Box(Make("train-limit2", null, 50, -8), 0.1f, 0.1f, 1, true)).limittype = TrainLimit.LimitType.LIMIT2;
        return Add<Train>(go);
    }

    public static void Step() => EngineHost.Step();
    public static void Run(float seconds) => EngineHost.Run(seconds);

    /// <summary>
    /// The press and the release each get a frame of their own, so scripts see them separately.
    /// </summary>
    public static void Click(Vector3 screen)
    {
        Input.PressMouse(screen);
        Step();
        Input.ReleaseMouse(screen);
        Step();
    }

    // Presses at the first point and moves through the others, a frame each.
    public static void Drag(params Vector3[] points)
    {
        // The press gets its own frame, then the first point is visited again as a move. Nothing
        // is released here; Release does that at the last point.
        Input.PressMouse(points[0]);
        Step();
        foreach (var p in points)
        {
            Input.mousePosition = p;
            Step();
        }
    }

    public static void Release()
    {
        Input.ReleaseMouse(Input.mousePosition);
        Step();
    }

    public static void Touch(TouchPhase phase, Vector3 screen)
    {
        // Replaces the whole touch list with this one touch for the next frame.
        Input.touches = new[] { new Touch(screen, phase) };
        Step();
    }

    public static void Tap(GameObject go)
    {
        // Both frames use the object's screen point, so the touch never moves.
        Touch(TouchPhase.Began, Px(go));
        Touch(TouchPhase.Ended, Px(go));
    }

    public static void Key(KeyCode key)
    {
        Input.PressKey(key);
        Step();
    }

    public static GameObject Find(string name) => GameObject.Find(name);
}
