/*
 * Checks that a shape picture starts far off to the left, glides toward its target and halts at
 * the stop point with its follower disabled, and that a movie object starts its video and its
 * sound within one frame.
 */
using UnityEngine;
using Xunit;
using static Scene;

public class ShapePictureTests
{
    [Fact]
    public void Picture_GlidesInFromTheLeftAndStopsForGoodAtTheStopPoint()
    {
        Reset();
        var picture = Box(Make("shape-picture"), 1, 1, 1, true);
        Add<ShapePicture>(picture);
        var follow = Add<smoothfollow2D>(picture);
        follow.target = Make("picture-target", null, 3).transform;
        // The stop point at x 1 lies short of the target at x 3, so the picture must halt between
        // x 0 and 1 rather than reach the target, and then stay put.
        Box(Make("stop-point", null, 1), 1, 1);
        Step();
        Assert.True(picture.transform.position.x < -40);
        Run(6);
        float x = picture.transform.position.x;
        Assert.InRange(x, 0f, 1f);
        Assert.False(follow.enabled);
        Run(1);
        Assert.Equal(x, picture.transform.position.x);
    }

    [Fact]
    public void Mp4_PlaysItsMovieTextureAndItsSoundOnAwake()
    {
        Reset();
        var go = Make("movie");
        var movie = new MovieTexture();
        Add<Renderer>(go).material = new Material(null) { mainTexture = movie };
        var sound = Add<AudioSource>(go);
        sound.clip = Clip("voice");
        Add<MP4>(go);
        Step();
        Assert.True(movie.isPlaying);
        Assert.True(sound.isPlaying);
    }
}
