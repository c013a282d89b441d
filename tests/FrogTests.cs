/*
 * Builds the frog game on Android from hand-made prefabs and scene objects, then plays it with
 * taps. Catching a bug starts a word challenge. In it, the special butterfly with the word's id
 * earns a star and the next word, while the other only sounds wrong. A round with no answer
 * replays the same word. Eating ten ordinary butterflies spawns one bug. Each test starts from
 * Open, which resets the scene and wires the controller to its spawners, word prefabs and sounds.
 */
using UnityEngine;
using Xunit;
using static Scene;

public class FrogTests
{
    /// <summary>
    /// A bug word prefab whose full and not-full children start inactive; the challenge test
    /// expects not-full to be switched on once a bug is caught.
    /// </summary>
    static GameObject Word(int id)
    {
        var word = Make("bug-word");
        Add<BugWord>(word).id = id;
        Make("letter-follow-point", word, 0, 3);
        Add<Animator>(Make("bug-world-notfull", word)).gameObject.SetActive(false);
        Make("bug-world-full", word).SetActive(false);
        return EngineHost.Prefab(word);
    }

    // A container with a "butterfly" (special or not) and its "letter".
    static GameObject Butterfly(string name, bool special, int id, float x, float y)
    {
        var container = Make(name, null, x, y);
        var butterfly = Make("butterfly", container, x, y);
        var comp = Add<ButterFly>(butterfly);
        comp.isSpecial = special;
        comp.id = id;
        Add<BoxCollider2D>(butterfly);
        var letter = Make("letter", container, x, y);
        Add<Rigidbody2D>(letter);
        Add<Animator>(letter);
        Add<FollowTarget>(letter).traget = new Transform[1];
        return container;
    }

    // Special butterflies 1 and 2 wait off screen; they fly in to x -2 and 2 at y 2.
    static GameObject Specials()
    {
        var specials = Make("SpecialButterFlies");
        for (int id = 1; id <= 2; id++)
        {
            // side is -1 for id 1 and 1 for id 2. Butterfly 1 starts at (-8, 4), follows in to
            // (-2, 2) with hoMove waypoints (-2, 2) and (-1.7, 2), and out back to (-8, 4).
            // Butterfly 2 mirrors it at (8, 4), (2, 2) and (2.3, 2).
            float side = id == 1 ? -1 : 1;
            var container = Butterfly("butterflyContainer " + id, true, id, 8 * side, 4);
            container.transform.parent = specials.transform;
            var flyIn = Make("in", null, 2 * side, 2).transform;
            Add<FollowTarget>(container).traget = new[] { flyIn, Make("out", null, 8 * side, 4).transform };
            Add<hoMove>(container).waypoints = new[] { flyIn, Make("path", null, 2 * side + 0.3f, 2).transform };
        }
        // Returned as a prefab, out of the scene; Open places a copy.
        return EngineHost.Prefab(specials);
    }

    static GameObject Spawner(string parentName, GameObject prefab, Transform under, float interval)
    {
        // The spawner sits at (8, 2) under a new object named parentName, which is how tests reach
        // it as parentName/spawner.
        var spawner = Add<Spawner>(Make("spawner", Make(parentName), 8, 2));
        spawner.prefabs = new[] { prefab };
        spawner.parent = under;
        spawner.interval = interval;
        return spawner.gameObject;
    }

    // On a phone, with taps given as touches alone.
    static FrogController Open()
    {
        Reset();
        Application.platform = RuntimePlatform.Android;
        Cam();
        var main = Make("Main");
        Add<AudioSource>(main);
        var head = Make("frog-head", null, 0, -3);
        foreach (var end in new[] { "frog-tongue-catch-end 1", "frog-tongue-catch-end 2", "frog-tongue-catch-bug 1" }) Make(end, head);
        Make("tongue-end-point", Make("frog-tongue", null, 0, -3));
        Add<SpriteRenderer>(Make("Target-Cursor"));
        Make("FrogContainer");
        var star = Make("SpecialStar", null, 0, 4);
        Add<Animator>(star);
        Add<FollowTarget>(star).traget = new Transform[1];
        var stars = Make("Stars");
        var manager = Add<StarManager>(stars);
        manager.stars = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            manager.stars[i] = Make("star", stars, 3 + i, 4);
            Make("star-on", manager.stars[i]).SetActive(false);
            Make("star-off", manager.stars[i]);
        }
        var timer = Make("Timer");
        Add<Animator>(timer);
        var parts = new Transform[3];
        for (int i = 0; i < 3; i++) parts[i] = Add<SpriteRenderer>(Make("part", timer)).transform;
        Add<FrogTimer>(timer).parts = parts;
        var butterflies = Make("ButterFlies");
        // Ordinary butterflies spawn every 3 seconds into ButterFlies, copied from a non-special
        // butterfly with id 1.
        Spawner("ButterFliesSpwaners", EngineHost.Prefab(Butterfly("butterflyContainer", false, 1, 0, 0)), butterflies.transform, 3);
        var bug = Make("bug");
        Add<Bug>(Add<BoxCollider2D>(Make("Bug", bug)).gameObject).id = 1;
        // With an interval of 1000, the bug spawner's own timer is not expected to add a bug in
        // these short runs, so the bug the last test counts comes from eating butterflies.
        var bugSpawner = Spawner("BugsSpwaners", EngineHost.Prefab(bug), Make("Bugs").transform, 1000);
        Resources.Add("DynamicElements_Effects/Stars/Stars0", Make("stars-effect"));

        var frog = Make("Frog");
        Add<AudioManager>(frog);
        // The second of the frog's two AudioSources carries the right or wrong answer sound.
        Add<AudioSource>(frog);
        Add<AudioSource>(frog);
        Add<Idl>(frog);
        var controller = Add<FrogController>(frog);
        controller.bugSpwanerComp = bugSpawner.GetComponent<Spawner>();
        controller.bugWords = new[] { Word(1), Word(2) };
        controller.specialButterFliesPref = Specials();
        controller.destroyEffect = EngineHost.Prefab(Make("effect"));
        controller.frogTongueSign = EngineHost.Prefab(Make("sign"));
        controller.gameMusicSFX = new[] { Clip("music"), Clip("challenge") };
        controller.correctAnswerSFX = Clip("correct");
        controller.wrongAnswerSFX = Clip("wrong");
        // The scene holds the first word and the special butterflies as the prefabs make them.
        var word = (GameObject)Object.Instantiate(controller.bugWords[0]);
        // The copies are renamed to the names the tests' Find paths use.
        word.name = "bug-word";
        word.transform.parent = Make("BugWords").transform;
        var specials = (GameObject)Object.Instantiate(controller.specialButterFliesPref);
        specials.name = "SpecialButterFlies";
        specials.transform.parent = main.transform;
        Step();
        return controller;
    }

    static void TapAt(string path)
    {
        Tap(Find(path));
    }

    static void BeginChallenge()
    {
        // A bug copy is placed at (1, 1) and its Bug child tapped, then seven seconds pass so the
        // challenge is running before the test answers.
        Object.Instantiate(Find("Frog").GetComponent<FrogController>().bugSpwanerComp.prefabs[0], new Vector3(1, 1, 0), Quaternion.identity);
        TapAt("Bug");
        Run(7);
    }

    static int WordId() => Find("bug-word").GetComponent<BugWord>().id;
    static AudioSource AnswerSound() => Find("Frog").GetComponents<AudioSource>()[1];

    [Fact]
    public void Catching_a_bug_starts_the_challenge_and_the_matching_butterfly_wins_a_star_and_the_next_word()
    {
        var frog = Open();
        BeginChallenge();
        Assert.True(Find("bug-word").transform.Find("bug-world-notfull").gameObject.activeSelf);
        Assert.Equal("challenge", Find("Main").GetComponent<AudioSource>().clip.name);
        Assert.False(Find("ButterFliesSpwaners/spawner").GetComponent<Spawner>().isRunning);

        // Butterfly 1 matches the first word's id 1, so this is the right answer.
        TapAt("SpecialButterFlies/butterflyContainer 1/butterfly");
        Assert.Equal(frog.correctAnswerSFX, AnswerSound().clip);
        Run(5);
        Assert.Equal(2, WordId());
        var stars = Find("Stars").GetComponent<StarManager>();
        Assert.True(stars.stars[0].transform.Find("star-on").gameObject.activeSelf);
        Assert.Equal(1, stars.currentIndex);
        Assert.Equal(0, Find("Timer").GetComponent<FrogTimer>().timeSteps);
        Assert.True(Find("ButterFliesSpwaners/spawner").GetComponent<Spawner>().isRunning);
    }

    [Fact]
    public void A_wrong_butterfly_only_sounds_wrong_and_a_timed_out_round_repeats_the_word()
    {
        var frog = Open();
        BeginChallenge();
        var word = Find("bug-word");
        TapAt("SpecialButterFlies/butterflyContainer 2/butterfly");
        Assert.Equal(frog.wrongAnswerSFX, AnswerSound().clip);
        Assert.False(frog.isLoading);
        Assert.Same(word, Find("bug-word"));

        // Six more seconds with no right answer end the round: the word object is replaced by a
        // new one with the same id 1, and BugWord.currentBugWord is back at 0.
        Run(6);
        Assert.True(word == null);
        Assert.Equal(1, WordId());
        Assert.Equal(0, BugWord.currentBugWord);
    }

    [Fact]
    public void Ten_ordinary_butterflies_eaten_spawn_one_bug()
    {
        var frog = Open();
        var bugs = Find("Bugs").transform;
        for (int i = 1; i <= 10; i++)
        {
            Assert.Equal(0, bugs.childCount);
            // Each round places one ordinary butterfly copy at (0, 2) and taps it; Bugs must stay
            // empty through the first nine, so the bug comes only after the tenth.
            var container = (GameObject)Object.Instantiate(Find("ButterFliesSpwaners/spawner").GetComponent<Spawner>().prefabs[0]);
            container.transform.parent = Find("ButterFlies").transform;
            container.transform.position = new Vector3(0, 2, 0);
            Tap(container.transform.Find("butterfly").gameObject);
            Run(1.5f);
        }
        Assert.Equal(1, bugs.childCount);
        Assert.Equal(0, Bug.bugCount);
    }
}
