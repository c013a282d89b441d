/*
 * Builds a dictionary screen with a scrolling list of letters and sound buttons. It checks that a
 * drag moves the list and that the list glides on the same way after release until it rests at its
 * limit. It checks that list parts switch on and off with their position. It checks that only a
 * plain tap on a sound button plays a clip.
 */
using UnityEngine;
using Xunit;
using static Scene;

public class DictionaryTests
{
    static AudioSource Open(RuntimePlatform platform)
    {
        Reset();
        Application.platform = platform;
        General();
        Cam();
        var main = Make("Main");
        var sound = Add<AudioSource>(main);
        var handler = Add<DictionryTouchHandler>(main);
        handler.arbClips = new[] { Clip("a0"), Clip("a1"), Clip("a2") };
        handler.engClips = new[] { Clip("e0"), Clip("e1"), Clip("e2") };
        var list = Make("letters-dictionry");
        var dictionary = Add<Dictionary>(list);
        // The first test expects the list to come to rest at exactly y 10 after gliding, matching
        // this value.
        dictionary.maxLimit = 10;
        dictionary.dictionary_follow_target = Box(Make("dictionary_follow_target"), 0.2f, 0.2f);
        dictionary.dictionary_stop_point = Box(Make("dictionary_stop_point"), 0.5f, 0.5f, 1, true);
        Add<DictionaryStopPoint>(dictionary.dictionary_stop_point);
        Box(Make("dictionry-letters", list, 0, 0, 1), 6, 10);
        Button("dictionary-sound-button-2,1", 0, 0, list);
        dictionary.dictionaryPartsParent = Make("parts", list);
        // Parts sit at y 0, 5 and -20 within the list. At the start the one at 5 is expected on
        // and the one at -20 off. With the list moved to y 10, the one at 0 (now at 10) is on and
        // the one at 5 (now at 15) off.
        foreach (float y in new[] { 0f, 5f, -20f }) Make("part", dictionary.dictionaryPartsParent, 0, y);
        Run(1.1f);
        return sound;
    }

    static bool PartActive(int index) => Find("letters-dictionry").transform.Find("parts").GetChild(index).gameObject.activeSelf;

    [Fact]
    public void The_list_follows_a_drag_then_eases_on_the_same_way_within_its_limits()
    {
        Open(RuntimePlatform.LinuxPlayer);
        var list = Find("letters-dictionry").transform;
        Assert.True(PartActive(1));
        Assert.False(PartActive(2));
        Drag(Px(0, 0), Px(0, 1), Px(0, 2), Px(0, 3));
        Assert.Equal(3f, list.position.y, 3);
        Release();
        Run(0.5f);
        Assert.True(list.position.y > 3);
        Run(5);
        Assert.Equal(10f, list.position.y);
        Assert.True(PartActive(0));
        Assert.False(PartActive(1));
    }

    [Fact]
    public void A_tap_on_a_sound_button_plays_its_clip_but_a_drag_from_it_plays_nothing()
    {
        var sound = Open(RuntimePlatform.Android);
        var button = Find("dictionary-sound-button-2,1");
        Tap(button);
        Assert.Equal("a2", sound.clip.name);
        Assert.True(sound.isPlaying);

        Run(1.1f);
        // The touch begins on the button but ends a unit away, so it counts as a drag and must
        // leave the source silent.
        Touch(TouchPhase.Began, Px(button));
        Touch(TouchPhase.Moved, Px(0, 1));
        Touch(TouchPhase.Ended, Px(0, 1));
        Assert.False(sound.isPlaying);
    }
}
