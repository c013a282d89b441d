/*
 * Plays the drag-and-drop shape game through its menu and its level. The menu unlocks shapes from
 * the shared GeneralObject, and a click on an open shape asks for the level. In the level, a piece
 * dropped on the target with its own id completes the shape, unlocks the next and later loads it.
 * A wrong target tints the piece, plays a fail sound and sends it back. Unload never destroys the
 * GeneralObject made in Open, so the unlock is still there when the menu is built again.
 */
using UnityEngine;
using Xunit;
using static Scene;

public class DragDropTests
{
    static GeneralObject Open()
    {
        Reset();
        Cam();
        var general = General();
        general.drag_dropshape_count = 2;
        return general;
    }

    // The menu with shapes 1 (at x -1) and 2 (at x 1).
    static GameObject[] Menu()
    {
        var shapes = Make("menu-shapes");
        var items = new GameObject[2];
        for (int id = 1; id <= 2; id++)
        {
            items[id - 1] = Box(Make("menu-shape", shapes, 2 * id - 3), 1, 1);
            Add<MenuShape>(items[id - 1]).id = id;
            Make("menu-shape-lock", items[id - 1]);
        }
        Add<ShapeSelectMenu>(Make("Main")).itemsCount = 2;
        Step();
        return items;
    }

    static void Unload(params string[] names)
    {
        // Destroys each named object at once rather than at frame end, so the next scene built
        // under the same names is the one Find returns.
        foreach (string name in names) Object.DestroyImmediate(Find(name));
    }

    // A shape whose piece starts at x -2 and whose target, with the id given, sits at x 2.
    static GameObject Shape(int id, int targetId)
    {
        var shape = Make("dragdrop-shape");
        Add<DragDropShape>(shape).id = id;
        var target = Box(Make("destination-object", shape, 2), 1, 1, 5, true);
        Add<SpriteRenderer>(target);
        var dest = Add<DragDropDestOb>(target);
        dest.id = targetId;
        dest.doneSprite = new Sprite();
        var piece = Box(Make("moving-object", shape, -2), 1, 1);
        Add<SpriteRenderer>(piece);
        var moving = Add<DragDropMovingObj>(piece);
        moving.id = id;
        moving.sourcepoint = Make("source-point", shape, -2).transform;
        Box(Make("collision-area", piece, -2), 0.2f, 0.2f, 0.2f, true);
        return shape;
    }

    /// <summary>
    /// Shape 2 is registered as a resource before shape 1 is built, so it leaves the scene as a
    /// prefab. Find("dragdrop-shape") can then only return shape 1 until the level loads the next
    /// shape from that path.
    /// </summary>
    static DragDrogLevelHandle Level(int targetId)
    {
        Button("back-button", -4, 4);
        var next = Button("next-button", 4, 4);
        Add<Animator>(Make("SpecialStar"));
        Make("success-animation");
        Resources.Add("DynamicElements_Effects/Stars/Stars1", Make("stars"));
        Resources.Add("prefabs/dragdrop/2/dragdrop-shape", Shape(2, 2));
        var main = Make("Main");
        // Two AudioSources: the tests read the second, index 1, for the fail and move sounds.
        Add<AudioSource>(main);
        Add<AudioSource>(main);
        // The scene's shape has piece id 1 and a target of targetId, so Level(1) gives a matching
        // drop and Level(2) a wrong one.
        Shape(1, targetId).transform.parent = main.transform;
        var level = Add<DragDrogLevelHandle>(main);
        level.next_btn = next;
        level.default_buttons = Sprites(4);
        level.off_buttons = Sprites(2);
        level.positive_bellring = Clip("ring");
        level.fail_trumpet = Clip("trumpet");
        Step();
        return level;
    }

    static void DragPieceOntoTarget()
    {
        // Goes from the piece at x -2 across to the target at x 2 and holds there for two more
        // frames without releasing, leaving the release to the caller.
        Drag(Px(-2, 0), Px(0, 0), Px(2, 0), Px(2, 0), Px(2, 0));
    }

    [Fact]
    public void Matching_drop_completes_the_shape_unlocks_and_saves_the_next()
    {
        var general = Open();
        var items = Menu();
        Assert.True(items[0].GetComponent<MenuShape>().opened);
        Assert.False(items[1].GetComponent<MenuShape>().opened);
        Assert.False(items[0].transform.Find("menu-shape-lock").gameObject.activeSelf);
        Assert.True(items[1].transform.Find("menu-shape-lock").gameObject.activeSelf);
        Click(Px(items[0]));
        Assert.Equal("dragdropLevel", Application.requestedLevel);
        Assert.Equal(1, general.drag_dropshape_selectedId);

        Unload("Main", "menu-shapes");
        Level(1);
        var piece = Find("moving-object").GetComponent<DragDropMovingObj>();
        var target = Find("destination-object");
        DragPieceOntoTarget();
        Release();
        Assert.True(piece.done);
        Assert.Same(target.GetComponent<DragDropDestOb>().doneSprite, target.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(new[] { true, true }, general.dragdropOpendShapes);
        // 3.6 seconds after the match, the level has loaded shape 2 from its resource path and
        // moved GameAttributes.current_shape_id on to 2.
        Run(3.6f);
        Assert.Equal(2, GameAttributes.current_shape_id);
        Assert.Equal(2, Find("dragdrop-shape").GetComponent<DragDropShape>().id);
        Assert.True(Find("next-button") != null);

        Unload("Main", "back-button", "next-button");
        items = Menu();
        Assert.True(items[1].GetComponent<MenuShape>().opened);
        Assert.False(items[1].transform.Find("menu-shape-lock").gameObject.activeSelf);
    }

    [Fact]
    public void Locked_shape_loads_nothing_and_a_wrong_target_sends_the_piece_back()
    {
        Open();
        var items = Menu();
        Click(Px(items[1]));
        Assert.Null(Application.requestedLevel);

        Unload("Main", "menu-shapes");
        var level = Level(2);
        var piece = Find("moving-object");
        DragPieceOntoTarget();
        // While the piece sits over the wrong target, before release, it is tinted (red 204 of
        // 255) and the second AudioSource holds the fail clip.
        Assert.Equal(204 / 255f, piece.GetComponent<SpriteRenderer>().color.r);
        Assert.Equal(level.fail_trumpet, level.GetComponents<AudioSource>()[1].clip);
        Release();
        Run(3);
        Assert.False(piece.GetComponent<DragDropMovingObj>().done);
        Assert.Equal(-2f, piece.transform.position.x, 3);
        Assert.Equal(0f, piece.transform.position.y, 3);
    }

    [Fact]
    public void The_move_sound_waits_until_a_held_piece_has_moved_past_the_threshold()
    {
        Open();
        Menu();
        Unload("Main", "menu-shapes");
        var level = Level(1);
        level.dragdrop_move = Clip("move");
        var sound = level.GetComponents<AudioSource>()[1];
        // Press and hold on the piece without moving it; the move clip must not be loaded yet.
        Drag(Px(-2, 0), Px(-2, 0));
        Assert.NotEqual(level.dragdrop_move, sound.clip);
        // Moving the held mouse one unit and running a frame is past the threshold, so the
        // threshold lies between 0 and 1 unit.
        Input.mousePosition = Px(-1, 0);
        Step();
        Assert.Equal(level.dragdrop_move, sound.clip);
    }
}
