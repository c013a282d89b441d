/*
 * Drives the drawing screen on a phone with touch-only input. Finger strokes become line renderers
 * under the LinesGroups child for the current shape, using the selected pen's material and the
 * chosen brush width. The next and refresh buttons switch and clear those groups per shape. The
 * capture button writes a picture and runs a camera flash that a second tap does not restart.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static Scene;

public class DrawingTests
{
    static PenColor Pen(GameObject pens, string name, float x, float red)
    {
        // Pens sit in a row at y -4 in 0.8-unit boxes; only the red channel of each material
        // differs, so the tests tell pens apart by material.
        var pen = Add<PenColor>(Box(Make("pen-color", pens, x, -4, -1), 0.8f, 0.8f));
        pen.penName = name;
        pen.drawingMaterial = new Material(null) { color = new Color(red, 0, 0, 1) };
        return pen;
    }

    static DrawingHandler Open(RuntimePlatform platform)
    {
        Reset();
        Application.platform = platform;
        var general = General();
        var flash = Make("camera-flash");
        Add<Renderer>(flash);
        Add<AudioSource>(flash);
        Add<ScreenShot>(general.gameObject).cameraFlash = Add<CameraFlash>(flash);
        Cam(-39).farClipPlane = 40;
        Train(2);
        string[] buttons = { "back-button", "next-button", "refresh-button", "capture-mydraw-button", "menu-button" };
        // 2 * i - 4 spreads the five buttons along y 4 at x -4, -2, 0, 2 and 4.
        for (int i = 0; i < buttons.Length; i++) Button(buttons[i], 2 * i - 4, 4);
        // The tests' strokes all stay within x -2 to 1 and y -1 to 1, inside this 8 by 4 box.
        Box(Make("drawingArea"), 8, 4);
        var pens = Make("pens");
        var white = Pen(pens, "white", -4, 1);
        Pen(pens, "red", -3, 0.8f);
        var groups = Make("LinesGroups");
        Add<MyLines>(Make("Lines1", groups));
        Add<MyLines>(Make("Lines2", groups));
        var main = Make("Main");
        Add<AudioSource>(main);
        var handler = Add<DrawingHandler>(main);
        handler.Line_Render_Prefab = LinePrefab();
        handler.selectedPenColor = white;
        handler.defaultPenColorOb = white.gameObject;
        handler.brushSizeButtons = new[] { Button("brush-button1", 2, -4), Button("brush-button2", 3, -4), Button("brush-button3", 4, -4) };
        handler.default_buttons = Sprites(4);
        handler.off_buttons = Sprites(2);
        handler.shapesPrefabs = new[] { EngineHost.Prefab(Make("shape")), EngineHost.Prefab(Make("shape")) };
        Run(0.5f);
        return handler;
    }

    // A finger stroke, as a phone gives it: touches alone.
    static void Stroke(float y)
    {
        Touch(TouchPhase.Began, Px(-2, y));
        // One Moved touch per frame at x -1, 0 and 1, so with Began at -2 the stroke has four
        // touch points.
        for (int x = -1; x <= 1; x++) Touch(TouchPhase.Moved, Px(x, y));
        Touch(TouchPhase.Ended, Px(1, y));
    }

    static Transform Lines(int id) => GameObject.Find("LinesGroups").transform.Find("Lines" + id);

    [Fact]
    public void Strokes_are_drawn_in_the_chosen_pens_material_and_width()
    {
        var handler = Open(RuntimePlatform.Android);
        // The middle brush, index 1, starts selected at full alpha with its neighbours dimmed to
        // 0.4, and strokes take its width, PenColor.thickness2.
        Assert.Equal(1f, handler.brushSizeButtons[1].GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(0.4f, handler.brushSizeButtons[0].GetComponent<SpriteRenderer>().color.a);
        Stroke(0);
        Assert.Equal(1, Lines(1).childCount);
        var line = Lines(1).GetChild(0).GetComponent<LineRenderer>();
        Assert.True(line.positionCount >= 3);
        Assert.Same(handler.selectedPenColor.drawingMaterial, line.material);
        Assert.Equal(PenColor.thickness2, line.startWidth);

        var red = Find("pens").transform.GetChild(1).GetComponent<PenColor>();
        Tap(red.gameObject);
        Run(0.5f);
        Stroke(1);
        Assert.Equal(2, Lines(1).childCount);
        Assert.Same(red.drawingMaterial, Lines(1).GetChild(1).GetComponent<LineRenderer>().material);
        var white = Find("pens").transform.GetChild(0).GetComponent<PenColor>();
        Assert.Equal(PenColor.MoveCase.BACKWARD, white.currentmovecase);
        Tap(white.gameObject);
        Assert.Equal(PenColor.MoveCase.FORWARD, white.currentmovecase);

        // A slow drag, a hundredth of a unit a frame, still draws.
        Touch(TouchPhase.Began, Px(-2, -1));
        // Thirty Moved touches, each 0.01 apart, cover 0.3 units from x -2 to -1.7 and must still
        // yield at least five points.
        for (int i = 1; i <= 30; i++) Touch(TouchPhase.Moved, Px(-2 + i / 100f, -1));
        Touch(TouchPhase.Ended, Px(-1.7f, -1));
        Assert.True(Lines(1).GetChild(2).GetComponent<LineRenderer>().positionCount >= 5);
    }

    [Fact]
    public void Each_shape_keeps_its_own_strokes_and_refresh_clears_only_the_current_one()
    {
        Open(RuntimePlatform.Android);
        Stroke(0);
        // Next moves to shape 2: Lines1 is hidden with its stroke kept, and Lines2 takes the new
        // stroke.
        Tap(Find("next-button"));
        Assert.Equal(2, GameAttributes.current_shape_id);
        Assert.False(Lines(1).gameObject.activeSelf);
        Assert.Equal(1, Lines(1).childCount);
        Assert.True(Lines(2).gameObject.activeSelf);
        Stroke(0);
        Assert.Equal(1, Lines(2).childCount);

        Tap(Find("refresh-button"));
        Step();
        Assert.Equal(0, Lines(2).childCount);
        Assert.Equal(1, Lines(1).childCount);
    }

    [Fact]
    public void Capture_saves_a_picture_and_flashes_once_at_a_time()
    {
        Open(RuntimePlatform.Android);
        var flash = Find("camera-flash").GetComponent<Renderer>().material;
        Tap(Find("capture-mydraw-button"));
        Assert.NotEmpty(Directory.GetFiles(Application.persistentDataPath, "*.png"));
        Run(0.1f);
        float alpha = flash.color.a;
        // 0.1 seconds into the flash its alpha is mid-fade. A second tap then must not restart it,
        // so alpha only keeps falling and reaches 0 within a second.
        Assert.InRange(alpha, 0.1f, 0.9f);
        Tap(Find("capture-mydraw-button"));
        Assert.True(flash.color.a < alpha);
        Run(1);
        Assert.Equal(0f, flash.color.a);
        Assert.False(CameraFlash.doingFlash);
    }
}
