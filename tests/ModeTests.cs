using System.Linq;
using UnityEngine;
using Xunit;

// Free play (scene 1) and the timed levels (scene 5): GameManager's score, clock, levels and rankings.
public class ModeTests
{
    // A board without a line, where swapping the bottom row's cells 2 and 3 lines up three 1s (and the top row
    // keeps a move for later).
    static readonly string[] Rows = Enumerable.Range(0, 9)
        .Select(r => r == 8 ? "11012345" : r == 0 ? "01234404" : string.Concat(Enumerable.Range(0, 8).Select(x => (x + 2 * r) % 6))).ToArray();

    // Lays out Rows once the new tiles have grown, and swaps.
    static string Swap(string between = null)
    {
        Host.Run("wait 1");
        // Rows[8] is the bottom row, y 0. Swapping x 2 and 3 turns 11012345 into 11102345.
        Play.Board(Rows);
        Host.Run("tap 2 0");
        if (between != null) Host.Run(between);
        return Host.Run("tap 3 0");
    }

    static int[] Table(string name) => Enumerable.Range(0, 10).Select(i => PlayerPrefs.GetInt(name + i)).ToArray();
    static void SetTable(string name, string scores)
    {
        var s = scores.Split(' ').Select(int.Parse).ToArray();
        // Only the given places are written; the rest stay 0, as Table reads them.
        for (int i = 0; i < s.Length; i++) PlayerPrefs.SetInt(name + i, s[i]);
    }

    [Fact]
    public void FreePlayMatchRaisesTheScore()
    {
        Play.Start(1);
        Swap();
        var screen = Host.Run("wait 2");
        // A line of three 1s scores 30.
        Assert.Equal(30, Play.Find<GameManager>().Score);
        Assert.Contains("Score_text=30", screen);
        Assert.Empty(Engine.Errors);
    }

    // Leaving free play (yes_quit) ranks the score in "rank": 30 points against the table that was there.
    [Theory]
    [InlineData("90 60 30 10", "90 60 30 10 0 0 0 0 0 0")]                            // a tie leaves the table
    [InlineData("90 20 10", "90 30 20 10 0 0 0 0 0 0")]                               // the lower ones shift down
    [InlineData("90 80 70 60 50 40 20 10 5 1", "90 80 70 60 50 40 30 20 10 5")]       // the 10th place drops off
    [InlineData("90 80 70 60 50 40 40 40 40 35", "90 80 70 60 50 40 40 40 40 35")]    // below all ten: not ranked
    public void QuitRanksTheFreeScore(string before, string after)
    {
        Play.Start(1);
        Swap();
        SetTable("rank", before);
        Host.Run("wait 2");
        Host.Run("press ClickString quit");
        var screen = Host.Run("press ClickString yes_quit");
        Assert.StartsWith("scene 0", screen);
        Assert.Equal(after, string.Join(" ", Table("rank")));
        // Free play ranks only in "rank"; the timed table stays empty.
        Assert.Equal(0, PlayerPrefs.GetInt("rankm0"));
    }

    [Fact]
    public void TimedLevelWonLeadsIntoTheNext()
    {
        Play.Start(5);
        var gm = Play.Find<GameManager>();
        // the clock waits for the first tap
        Assert.Contains("minute_text=01 | seconds_text=00 | current_score_text=0000 | require_score_text=300", Host.Run("wait 2"));
        gm.listLevel[0].requirescore = 30; // one match wins level 1
        Swap("wait 1.2");
        var screen = Host.Run("wait 1");
        Assert.Contains("menus: FlyBonusScore", screen);
        int left = gm.TIME;
        // The clock started at 01:00 on the first tap, 1.2 seconds before the match, so 59 seconds
        // remain.
        Assert.Equal(59, left); // the clock started with the first tap and stopped at the required score
        screen = Host.Run("wait 0.5");
        Assert.Contains("score_bonus=+", screen);
        Assert.DoesNotContain($"seconds_text={left:D2}", screen); // the seconds left count up as bonus
        screen = Host.Run("wait 3");
        Assert.Contains("menus: MenuNextLevel", screen);
        Assert.Contains("nextlevel_text=Level 2", screen);
        // Each second left is worth 10: 30 + 59 * 10 = 620.
        Assert.Equal(30 + left * 10, gm.Score);
        Assert.Contains("Score_text=" + gm.Score, screen);

        var grid = Play.Find<GridManager>();
        // 8 columns by 9 rows: i % 8 gives the column and i / 8 the row.
        var old = Enumerable.Range(0, 72).Select(i => grid.Grid[i % 8, i / 8].GO).ToList();
        screen = Host.Run("press ClickString nextlevel");
        Assert.All(old, o => Assert.True(o == null));
        Assert.All(Enumerable.Range(0, 72), i => Assert.True(grid.Grid[i % 8, i / 8].GO.activeInHierarchy));
        Assert.Equal(72, GameObject.FindGameObjectsWithTag("tile").Count(t => t.activeInHierarchy));
        Assert.DoesNotContain("MenuNextLevel", screen);
        // Level 2 starts at 01:05 and requires 400.
        Assert.Contains("minute_text=01 | seconds_text=05 | current_score_text=0000 | require_score_text=400 | currentlevel_text=2", screen);
        Assert.Contains("minute_text=01 | seconds_text=04", Host.Run("wait 1")); // level 2's clock runs at once
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TimeOutEndsTheRunAndRanksTheScore()
    {
        Play.Start(5);
        Swap();
        SetTable("rankm", "50 20");
        // One second past the 60-second clock.
        var screen = Host.Run("wait 61");
        Assert.Contains("menus: MenuGameOver", screen);
        Assert.Contains("gameoverscore_text=30", screen);
        Assert.Equal("50 30 20 0 0 0 0 0 0 0", string.Join(" ", Table("rankm")));
        Assert.Contains("seconds_text=00", Host.Run("wait 2")); // the clock stays at 0

        Host.Run("press ClickString home");
        Host.Run("press ClickString rank");
        Assert.Contains("rankm0=50 | rankm1=30 | rankm2=20", Host.Run("press ClickString tabmarathon"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AfterTheTwentiethLevelYouWin()
    {
        Play.Start(5);
        var gm = Play.Find<GameManager>();
        foreach (var l in gm.listLevel) l.requirescore = 30;
        string screen = "";
        for (int level = 1; level <= 20; level++)
        {
            if (level > 1)
            {
                Assert.Contains("nextlevel_text=Level " + level, screen);
                Host.Run("press ClickString nextlevel");
            }
            Swap();
            // Waits up to 20 times 0.5 seconds for any menu to show.
            for (int n = 0; n < 20 && !(screen = Host.Run("wait 0.5")).Contains("Menu"); n++) { }
        }
        Assert.Contains("menus: MenuYouWin", screen);
        Assert.Contains("youwinscore_text=" + gm.Score, screen);
        Assert.Equal(gm.Score, PlayerPrefs.GetInt("rankm0"));
        Assert.Empty(Engine.Errors);
    }
}
