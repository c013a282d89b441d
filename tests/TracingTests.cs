/*
 * Drives the letter-tracing screen with mouse and touch input. Each scene test builds the screen
 * with three one-part letters and a three-carriage train, then draws strokes, presses arrow keys
 * or drags the train. It checks the success flag, the drawn lines, the clip left on the handler's
 * audio source and the current shape id. One test calls the part-ordering check directly without a
 * scene.
 */
using UnityEngine;
using Xunit;
using static Scene;

public class TracingTests
{
    // Letter id with one part through check-points 1, 2, 3 at x -2, 0, 2, a dot (4) at (0, -1.5)
    // and the background above it.
    static GameObject Letter(int id)
    {
        var letter = Make("shape");
        Add<shape>(letter).clip2 = Clip("letter" + id);
        var points = Make("check-points", letter);
        var part = Add<LetterPart>(points);
        part.order = new[] { 1, 2, 3 };
        part.priority = 1;
        // Each check-point gets a 0.5 by 0.5 collider at z -1, so a stroke must pass within 0.25
        // units of its center to hit it.
        CheckPointAttributes Point(int index, float x, float y)
        {
            var point = Add<CheckPointAttributes>(Make("check-point", points, x, y, -1));
            point.index = index;
            Add<BoxCollider2D>(point.gameObject).size = new Vector2(0.5f, 0.5f);
            return point;
        }
        for (int i = 1; i <= 3; i++) Point(i, 2 * i - 4, 0);
        Point(4, 0, -1.5f).single_touch = true;
        // The 10 by 4 animation collider covers all four check-points, and the background spans y
        // 2.5 to 4.5 above them.
        Add<BoxCollider2D>(Make("letter-animation-collider", letter)).size = new Vector2(10, 4);
        Add<BoxCollider2D>(Make("letter-bg", letter, 0, 3.5f)).size = new Vector2(10, 2);
        return EngineHost.Prefab(letter);
    }

    static TouchHandler Open(RuntimePlatform platform)
    {
        // In these tests Linux is driven with the mouse and Android with touches.
        Reset();
        Application.platform = platform;
        General();
        Cam();
        Button("back-button", -4, 4);
        Button("next-button", 4, 4);
        Train(3);
        var main = Make("Main");
        Add<AudioSource>(main);
        Add<Idl>(main);
        Add<shape>(Make("shape", Make("shapes", main)));
        var handler = Add<TouchHandler>(main);
        handler.Line_Render_Prefab = LinePrefab();
        handler.circle_point = EngineHost.Prefab(Add<SpriteRenderer>(Make("circle_point")).gameObject);
        handler.shapesPrefabs = new[] { Letter(1), Letter(2), Letter(3) };
        handler.default_buttons = Sprites(4);
        handler.off_buttons = Sprites(2);
        handler.reached_limit = Clip("limit");
        handler.oops_tryagain = Clip("oops");
        handler.positive_win = Clip("win");
        handler.bubble_sound = Clip("bubble");
        // A tenth of a second of frames lets the scripts start and show letter 1 before any input.
        Run(0.1f);
        return handler;
    }

    static LetterPart Part() => Find("check-points").GetComponent<LetterPart>();
    static GameObject[] Lines() => GameObject.FindGameObjectsWithTag("line-render-carrier");
    /// <summary>
    /// The chosen letter's star is fully opaque, and the others stay below alpha 1.
    /// </summary>
    static float StarAlpha(int id) => Find("letters-train").GetComponent<Train>().getLetterTrainById(id).transform.Find("star").GetComponent<SpriteRenderer>().color.a;

    [Fact]
    public void Stroke_through_the_parts_order_marks_it_done_and_next_shows_letter_two()
    {
        var handler = Open(RuntimePlatform.LinuxPlayer);
        Assert.Equal(1, GameAttributes.current_shape_id);
        Assert.Equal(1f, StarAlpha(1));
        Assert.True(StarAlpha(2) < 1);
        // The path crosses check-points 1, 2 and 3 in the part's order, with points between them.
        Drag(Px(-2, 0), Px(-1, 0), Px(0, 0), Px(1, 0), Px(2, 0));
        Release();
        Assert.True(Part().succeded);
        Assert.Single(Lines());
        Assert.Equal(50, Lines()[0].GetComponent<LineRenderer>().positionCount);
        Assert.Equal(handler.positive_win, handler.GetComponent<AudioSource>().clip);

        // Right arrow moves to letter 2, which swaps in the second letter's clip and lights
        // carriage 2.
        Key(KeyCode.RightArrow);
        Assert.Equal(2, GameAttributes.current_shape_id);
        Assert.Equal("letter2", Find("Main/shapes/shape").GetComponent<shape>().clip2.name);
        Assert.Equal(1f, StarAlpha(2));
    }

    [Fact]
    public void Stroke_skipping_a_check_point_is_rejected_and_back_stops_at_letter_one()
    {
        var handler = Open(RuntimePlatform.LinuxPlayer);
        // Going up to y 1.5 misses check-point 2 at the origin, whose collider reaches only y
        // 0.25.
        Drag(Px(-2, 0), Px(0, 1.5f), Px(2, 0));
        Release();
        Step();
        Assert.False(Part().succeded);
        Assert.Empty(Lines());
        Assert.Equal(handler.oops_tryagain, handler.GetComponent<AudioSource>().clip);

        // At letter one, left arrow keeps the id and plays the limit sound instead.
        Key(KeyCode.LeftArrow);
        Assert.Equal(1, GameAttributes.current_shape_id);
        Assert.Equal(handler.reached_limit, handler.GetComponent<AudioSource>().clip);
    }

    [Fact]
    public void After_a_slip_onto_the_background_the_next_mouse_stroke_is_judged()
    {
        var handler = Open(RuntimePlatform.LinuxPlayer);
        // The third point, at y 3.5, lands on the letter background and must give the oops sound;
        // the clean stroke after it must still win.
        Drag(Px(-2, 0), Px(-1, 0), Px(-1, 3.5f));
        Release();
        Assert.Equal(handler.oops_tryagain, handler.GetComponent<AudioSource>().clip);
        Drag(Px(-2, 0), Px(-1, 0), Px(0, 0), Px(1, 0), Px(2, 0));
        Release();
        Assert.Equal(handler.positive_win, handler.GetComponent<AudioSource>().clip);
        Assert.Equal(50, Lines()[0].GetComponent<LineRenderer>().positionCount);
    }

    [Fact]
    public void A_tapped_dot_slid_on_over_the_letter_is_judged_as_a_stroke()
    {
        var handler = Open(RuntimePlatform.Android);
        // A touch that starts on the one-point dot and slides 1 unit right is judged as a stroke,
        // and this one fails.
        Touch(TouchPhase.Began, Px(0, -1.5f));
        Touch(TouchPhase.Moved, Px(1, -1.5f));
        Touch(TouchPhase.Ended, Px(1, -1.5f));
        Assert.Equal(handler.oops_tryagain, handler.GetComponent<AudioSource>().clip);
    }

    [Fact]
    public void A_part_waits_for_unfinished_earlier_parts_but_not_for_one_point_parts()
    {
        var go = new GameObject();
        LetterPart Part(int priority, int length, bool done)
        {
            var part = go.AddComponent<LetterPart>();
            part.priority = priority;
            part.order = new int[length];
            part.succeded = done;
            return part;
        }
        var third = Part(3, 2, false);
        // With no other parts there is nothing to wait for. An unfinished four-point part of
        // priority 2 blocks priority 3, but a one-point part does not. A finished priority 2 part
        // plus an unfinished later priority 4 part also leave priority 3 free.
        Assert.True(TouchHandler.PreviousLettersPartsSucceeded(Part(1, 2, false), new LetterPart[0]));
        Assert.False(TouchHandler.PreviousLettersPartsSucceeded(third, new[] { Part(2, 4, false), third }));
        Assert.True(TouchHandler.PreviousLettersPartsSucceeded(third, new[] { Part(2, 1, false), third }));
        Assert.True(TouchHandler.PreviousLettersPartsSucceeded(third, new[] { Part(2, 4, true), Part(4, 4, false), third }));
    }

    [Fact]
    public void Dragging_the_train_moves_it_and_tapping_a_carriage_selects_its_letter()
    {
        Open(RuntimePlatform.Android);
        var train = Find("letters-train");
        // Child 2 is the third carriage, at x 3.
        var carriage = Find("train-letters").transform.GetChild(2).gameObject;
        Touch(TouchPhase.Began, Px(carriage));
        // Moves of 30, 60 and 90 pixels left, 0.3 to 0.9 units, drag the train. After a second it
        // must be past x -1 with the wheel turned.
        for (int i = 1; i <= 3; i++) Touch(TouchPhase.Moved, Px(carriage) - new Vector3(30 * i, 0));
        Run(1);
        Assert.True(train.transform.position.x < -1);
        Assert.NotEqual(0f, Find("wheels/wheel").transform.eulerAngles.z);
        Touch(TouchPhase.Ended, Px(carriage));

        // A tap without movement on the third carriage selects letter 3.
        Tap(carriage);
        Assert.Equal(3, GameAttributes.current_shape_id);
        Assert.Equal(1f, StarAlpha(3));
    }
}
