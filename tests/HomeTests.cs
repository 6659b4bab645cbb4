using System;
using System.IO;
using UnityEngine;
using Xunit;

// The home scene (0): the more-games panel through the local server stand-in, and the music and sound switches.
public class HomeTests
{
    // JsonParse keeps what it loaded in statics, across scenes and so across tests.
    static string StartHome(params string[] installed)
    {
        JsonParse.startreload = true;
        JsonParse.loaded_image = JsonParse.nonewapp = false;
        JsonParse.spritemoregame = null;
        JsonParse.package_name = null;
        Device.InstalledPackages.Clear();
        Device.InstalledPackages.AddRange(installed);
        return Play.Start(0);
    }

    // The games by prio: fruitsaga 9 (320x180), jewelsquest 5 (300x200), candyblast 1.
    [Theory]
    [InlineData("fruitsaga", "320x180")]
    [InlineData("jewelsquest", "300x200", "com.example.fruitsaga")]
    public void MoreGamesShowsTheFirstGameByPrioNotInstalled(string game, string size, params string[] installed)
    {
        // With nothing installed fruitsaga, the highest prio, is shown; with fruitsaga installed
        // it is skipped for jewelsquest.
        var data = StartHome(installed);
        Assert.Contains("menus: menuMoreGame", Host.Run("press ClickString moregame"));
        Host.Run("press ClickLoadMoregame");
        var screen = Host.Run("wait 0.5");
        Assert.Contains("images: othergame " + size, screen);
        // The image saved as myimage.png must be the served file byte for byte.
        Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "moregames", game + ".png")),
            File.ReadAllBytes(Path.Combine(data, "myimage.png")));
        var b = Play.Find<ButtonClick>();
        Assert.True(b.install_button.activeSelf);
        Assert.False(b.circleloading.activeSelf);

        // Clicking the shown game opens its market page and closes the panel.
        screen = Host.Run("press ClickString clickothergame");
        Assert.Contains("url: market://details?id=com.example." + game, screen);
        Assert.DoesNotContain("menuMoreGame", screen);

        // With israte at 1, escape on the open panel only closes it and requests no quit.
        PlayerPrefs.SetInt("israte", 1);
        Host.Run("press ClickString moregame");
        screen = Host.Run("key escape"); // closes the panel, and does not quit
        Assert.DoesNotContain("menuMoreGame", screen);
        Assert.False(Engine.QuitRequested);
        Assert.Empty(Engine.Errors);
    }

    // Every game installed: nothing to show, and "more games" then opens the game's own store page.
    // No network: nothing loads, and the panel keeps waiting.
    [Theory]
    [InlineData(true, "url: market://details?id=com.puzzle.JewelsDeluxe.Match_3")]
    [InlineData(false, "menus: menuMoreGame")]
    public void MoreGamesWithNothingToShow(bool online, string after)
    {
        // Online, all three games are installed, so none is left to show; offline, reachability is
        // turned off after the scene starts and before anything is loaded.
        var data = online ? StartHome("com.example.fruitsaga", "com.example.jewelsquest", "com.example.candyblast") : StartHome();
        if (!online) Application.internetReachability = NetworkReachability.NotReachable;
        Host.Run("press ClickString moregame");
        Host.Run("press ClickLoadMoregame");
        var screen = Host.Run("press ClickString clickothergame");
        Assert.DoesNotContain("images:", screen);
        Assert.DoesNotContain("url:", screen);
        // Neither case writes myimage.png.
        Assert.False(File.Exists(Path.Combine(data, "myimage.png")));
        Host.Run("press ClickString closemoregame");
        // After closing, the button opens this app's own store page when every game is installed,
        // and reopens the panel when offline.
        Assert.Contains(after, Host.Run("press ClickString moregame"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SwitchesAreKeptAcrossARestart()
    {
        // The returned data folder is passed to the second start.
        var data = Play.Start(0);
        var b = Play.Find<ButtonClick>();
        Assert.True(b.bg1.isPlaying || b.bg2.isPlaying || b.bg3.isPlaying);
        Host.Run("press ClickString click_music");
        Assert.Contains("menus: off_music off_sound", Host.Run("press ClickString click_sound"));
        Assert.False(b.bg1.isPlaying || b.bg2.isPlaying || b.bg3.isPlaying);

        // The statics are reset before the restart, so both switches coming back true shows they
        // were read from the saved data.
        ButtonClick.offmusic = ButtonClick.offsound = false;
        Play.Start(0, data: data);
        b = Play.Find<ButtonClick>();
        Assert.Contains("menus: off_music off_sound", Host.Run("wait 1"));
        Assert.True(ButtonClick.offmusic && ButtonClick.offsound);
        Assert.False(b.bg1.isPlaying || b.bg2.isPlaying || b.bg3.isPlaying);
        Assert.Empty(Engine.Errors);
    }
}
