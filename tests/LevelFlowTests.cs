/*
 * Plays the level scene, 4, and the map scene, 2, through Play and Host: winning and losing a
 * level, the map's unlock, its taps and pinch zoom, the offers CheckLevelStatus makes, and the
 * pause, quit and restart dialogs. Most tests open a level and set LevelManager's counters
 * directly, so that one swap or one CheckLevelStatus call decides the outcome. They then read
 * menus, counters, PlayerPrefs and GridManager.LEVEL_SELECTED. Statics such as
 * MapManager.unlocknewlevel and menuis_showing carry over between tests, so the tests that depend
 * on them set them first.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static Play;

public class LevelFlowTests
{
    // Level 1 with a line of three 0s made by swapping 4,4 and 4,5.
    static readonly string[] ZeroLine = { "01234501", "23450123", "45012345", "01230501", "23001123", "45012345", "01234501", "23450123", "45012345" };

    [Fact]
    public void CompletingALevelSavesItsStarsAndTheMapUnlocksTheNextWithTheArrowOnIt()
    {
        // The unlock flag is static, so it is cleared first; it must be false again once the map
        // has shown the unlock.
        MapManager.unlocknewlevel = false;
        var lm = Open(1);
        // Three left and one move: the three 0s cleared by the swap finish the requirement on the
        // last move, and 390 plus the line's points must come to two stars.
        lm.Jewel1Countdown = 3;
        lm.MovesCountDown = 1;
        lm.Score = 390;
        Play.Board(ZeroLine);
        Host.Run("tap 4 4");
        Host.Run("tap 4 5");
        var screen = Host.Run("wait 2");
        Assert.Contains("menus: menuComplete", screen);
        Assert.Contains("scorewintxt=" + lm.Score, screen);
        // Winning saves level 2 as active and level 1's stars, and moves the selected level on to
        // 2.
        Assert.Equal(1, PlayerPrefs.GetInt("activelevel2"));
        Assert.Equal(2, PlayerPrefs.GetInt("totalstar1"));
        Assert.Equal(2, GridManager.LEVEL_SELECTED);

        // The map first keeps the arrow on level 1; ten seconds later it has moved to the newly
        // unlocked level 2, while level 3 stays locked.
        screen = Host.Run("press ButtonclickEvent win");
        Assert.StartsWith("scene 2", screen);
        Assert.Contains("arrow: level 1", screen);
        screen = Host.Run("wait 10");
        Assert.Contains("level 1 at 0,-4: unlocked, stars 2", screen);
        Assert.Contains("level 2 at 1.2,-2.5: unlocked, stars 0", screen);
        Assert.Contains("level 3 at -1.2,-1: locked", screen);
        Assert.Contains("arrow: level 2", screen);
        Assert.False(MapManager.unlocknewlevel);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OutOfMovesOffersFreeMovesOnceThenFailsWithEachRequirementsStatus()
    {
        var lm = Open(5);
        // One move left and the animal requirement already met, so the swap, the same line of 0s
        // as in the fruit test, spends the last move with 2 fruits still needed.
        lm.MovesCountDown = 1;
        lm.AnimalCountdown = 0;
        Play.Board("01234501", "23450123", "45012345", "01234501", "23450120", "45012005", "01GGG501", "23GGG123", "45GGG345");
        Host.Run("tap 7 3");
        Host.Run("tap 7 4");
        var screen = Host.Run("wait 2");
        // Running out first offers free moves instead of failing.
        Assert.Contains("menus: menuRewardvideo", screen);
        Assert.Contains("RewardText=Free +3 moves", screen);
        Assert.DoesNotContain("menuFailed", screen);
        Assert.True(GameManager.isadding);

        // Running CheckLevelStatus again without taking the offer fails the level.
        screen = Host.Run("press CheckLevelStatus");
        Assert.Contains("menuFailed", screen);
        Assert.Contains("ShowRequireTxtFailed0=Bring down  2  this fruit", screen);
        // The first requirement, still at 2, is marked uncomplete and the second, with its count
        // at 0, complete.
        Assert.Equal(new[] { lm.uncomplete, lm.complete }, new[] { lm.requirestatus[0].sprite, lm.requirestatus[1].sprite });
        Assert.True(LevelManager.endlevel);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TappingAnUnlockedLevelOnTheMapOpensItThroughTheLoadingScene()
    {
        // Each prefs line is a key and a value separated by a tab: level 1 unlocked with 3 stars,
        // and level 2 unlocked.
        var data = Directory.CreateTempSubdirectory("match3").FullName;
        File.WriteAllLines(Path.Combine(data, "prefs.txt"), new[] { "activelevel1\t1", "totalstar1\t3", "activelevel2\t1" });
        MapManager.unlocknewlevel = MapManager.menuis_showing = false;
        Play.Start(2, data: data);
        Host.Run("wait 1");
        // The map selects level 2 from these prefs, and tapping level 3's spot, which is locked,
        // stays on the map.
        Assert.Equal(2, GridManager.LEVEL_SELECTED);
        Assert.StartsWith("scene 2", Host.Run("tap -1.2 -1"));

        // The click goes to level 1's world point turned into screen pixels by the camera; one
        // frame is run by hand so the loading scene, 3, can be seen before scene 4 replaces it.
        Input.Click(Camera.main.WorldToScreenPoint(new Vector3(0, -4, 0)));
        Engine.Frame();
        Assert.Equal(3, Application.loadedLevel);
        var screen = Host.Run("wait 0.1");
        Assert.StartsWith("scene 4", screen);
        Assert.Equal(1, GridManager.LEVEL_SELECTED);
        Assert.Contains("currentleveltxt=LEVEL 1", screen);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PinchingTheMapZoomsByHowFarTheFingersSpread()
    {
        MapManager.menuis_showing = false;
        Play.Start(2);
        float max = Camera.main.orthographicSize;
        // Spreading the fingers by 100 pixels lowers orthographicSize by 100 / 4000 = 0.025 from
        // its starting value, checked to four places.
        Host.Run("pinch 100"); // from 200 to 300 pixels apart, over ten frames
        Assert.Equal(max - 100 / 4000f, Camera.main.orthographicSize, 4);
        Assert.Empty(Engine.Errors);
    }

    // The board at rest, judged with these limits and this many jewels still required.
    [Theory]
    [InlineData(true, 3, false, 0, 0, "menuComplete", null, 150)]
    [InlineData(false, 0, true, 5, 0, "menuComplete", null, 250)]
    [InlineData(true, 0, false, 0, 0, "menuComplete", null, 0)]
    [InlineData(true, 0, false, 0, 4, "menuRewardvideo", "Free +3 moves", 0)]
    [InlineData(false, 0, true, 0, 4, "menuRewardvideo", "Free +20 seconds", 0)]
    [InlineData(true, 2, true, 0, 4, "menuRewardvideo", "Free +20 seconds", 0)]
    [InlineData(true, 0, true, 10, 4, "menuRewardvideo", "Free +3 moves", 0)]
    public void CheckLevelStatusCompletesOnceWithABonusOrOffersAReward(bool moveLimit, int moves, bool timeLimit, int seconds, int left, string menu, string reward, int bonus)
    {
        // In these rows a win adds 50 per move or second left (3 moves give 150, 5 seconds give
        // 250) and selects level 2; with 4 still required, the limit that has run out picks the
        // offer, +3 moves or +20 seconds, even when both limits are set.
        var lm = Open(1);
        // A tap on 0,0 comes first; that tile's sprite is white afterwards only when +20 seconds
        // is offered.
        Host.Run("tap 0 0");
        var tile = Play.Find<GridManager>().Grid[0, 0].GO.GetComponentInChildren<SpriteRenderer>();
        lm.TimesCountDown = seconds;
        (lm.limitmove, lm.MovesCountDown, lm.limittime, lm.Jewel1Countdown) = (moveLimit, moves, timeLimit, left);
        int score = lm.Score;
        lm.CheckLevelStatus();
        var screen = Host.Run("wait 2");
        Assert.Contains("menus: " + menu, screen);
        Assert.Equal(score + bonus, lm.Score);
        Assert.Equal(reward == null ? 2 : 1, GridManager.LEVEL_SELECTED);
        if (reward != null) Assert.Contains("RewardText=" + reward, screen);
        Assert.Equal((reward == "Free +3 moves", reward == "Free +20 seconds"), (lm.bonusMoves, lm.bonusTime));
        Assert.Equal(reward == "Free +20 seconds", tile.color == Color.white);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TimeRunningOutWhileASwapSlidesBackOpensTheRewardMenuOnceTheTilesAreBack()
    {
        // The clock is set to 2 and run down until it reads 1, then 0.8 seconds more, so the last
        // second ends while the swap below slides back.
        var g = Level(level: 2); // 90 seconds
        var lm = Play.Find<LevelManager>();
        lm.TimesCountDown = 2;
        while (lm.TimesCountDown > 1) Host.Run("wait 0.02");
        Host.Run("wait 0.8");
        Host.Run("tap 5 5");
        Host.Run("tap 5 6"); // no line: both tiles slide back, and the last second ticks meanwhile
        Assert.DoesNotContain("menuRewardvideo", Host.Run("wait 0.2"));
        // Time has reached 0, yet the menu waits until both tiles are back; the tile at 5,6 must
        // be back at its own coordinates.
        Assert.Equal(0, lm.TimesCountDown);
        var screen = Host.Run("wait 1");
        Assert.Contains("menus: menuRewardvideo", screen);
        Assert.Contains("RewardText=Free +20 seconds", screen);
        Assert.Equal(new GridManager.XY(5, 6), g.Grid[5, 6].TileControl.MyXY);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LevelMenusPauseResumeCloseTheirDialogsAndGoBackToTheMap()
    {
        Level("340");
        var lm = Play.Find<LevelManager>();
        Host.Run("wait 1");
        var screen = Host.Run("press ButtonclickEvent pause");
        Assert.StartsWith("scene 4 (paused)\nmenus: menuPause", screen);
        // Pause stops time with timeScale 0, and continue sets it back to 1.
        Assert.Equal(0, Time.timeScale);
        Assert.DoesNotContain("menuPause", Host.Run("press ButtonclickEvent continues"));
        Assert.Equal(1, Time.timeScale);
        // Escape from play opens the pause menu; quit and restart each open their own dialog,
        // shown without the paused mark, and their cancel buttons close it again.
        foreach (var (open, close, menu) in new[] { ("quit", "cancerquit", "menuQuit"), ("restart", "cancerrestart", "menuRestart") })
        {
            Assert.StartsWith("scene 4 (paused)\nmenus: menuPause", Host.Run("key escape"));
            Assert.StartsWith("scene 4\nmenus: " + menu, Host.Run("press ButtonclickEvent " + open));
            Host.Run("press ButtonclickEvent " + close);
            Assert.DoesNotContain(menu, Host.Run("wait 1"));
        }
        Host.Run("tap 2 5");
        Host.Run("tap 2 4");
        Host.Run("wait 3");
        // The swap of 2,5 and 2,4 has used one move, leaving 19.
        Assert.Equal(19, lm.MovesCountDown);
        Host.Run("press ButtonclickEvent back");
        Assert.StartsWith("scene 2", Host.Run("wait 2"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ReplayOnTheCompleteMenuReplaysTheLevelJustWon()
    {
        var lm = Open(1);
        (lm.Jewel1Countdown, lm.MovesCountDown, lm.Score) = (0, 0, 600);
        lm.CheckLevelStatus();
        Assert.Equal(2, GridManager.LEVEL_SELECTED);
        // Escape on the complete menu does not pause.
        Assert.DoesNotContain("paused", Host.Run("key escape"));
        var screen = Host.Run("press ButtonclickEvent replay");
        Assert.StartsWith("scene 4", screen);
        Assert.Contains("currentleveltxt=LEVEL 1", screen);
        lm = Find<LevelManager>();
        (lm.Jewel1Countdown, lm.MovesCountDown) = (0, 0);
        lm.CheckLevelStatus(); // won again, below the first star: the level keeps its 3
        // The replay starts Score again at 0.
        Assert.Equal((0, 3), (lm.Score, PlayerPrefs.GetInt("totalstar1")));
        Assert.Empty(Engine.Errors);
    }
}
