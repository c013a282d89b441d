/*
 * Checks that one frame of the startup object plays the logo movie and requests the main menu
 * level.
 */
using UnityEngine;
using Xunit;
using static Scene;

public class StartTests
{
    [Fact]
    public void Startup_PlaysTheLogoMovieThenAsksForTheMainMenu()
    {
        Reset();
        Add<Startup>(Make("Startup"));
        Step();
        Assert.Equal("joodlogo.mp4", Handheld.playedMovie);
        Assert.Equal("mainMenu", Application.requestedLevel);
    }
}
