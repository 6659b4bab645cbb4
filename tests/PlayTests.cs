using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

// Playing a level by taps (level 1: 20 moves, 10 jewels of type 0 required).
public class PlayTests
{
    [Fact]
    public void HintedMoveIsPlayedByTwoTaps()
    {
        var g = Level("340 415"); // the hinted move: 0 at 2,5 down beside the 0 0 at 3,4 and 4,4 (the other move, at 5,0, stays)
        var lm = Play.Find<LevelManager>();
        // No hint may show in the first 9 s. It must show within the next 1.5 s, marked '*'.
        Assert.DoesNotContain("*", Host.Run("wait 9"));
        var screen = Host.Run("wait 1.5");
        var hint = g.SuggestMatched();
        // The hint is the move's three cells, all jewels of type 0.
        Assert.Equal(new[] { "0*", "0*", "0*" }, hint.Select(xy => Cell(screen, xy.X, xy.Y)));
        Assert.Equal(3, screen.Count(c => c == '*'));

        Host.Run("tap 2 5");
        screen = Host.Run("tap 2 4");
        Assert.DoesNotContain("*", screen);
        screen = Host.Run("wait 3");
        // The line's three cells at 10 each give 30. The refill may clear more, hence >=.
        Assert.True(lm.Score >= 30);
        Assert.Contains("scoretxt=" + lm.Score, screen);
        // One of the level's 20 moves is spent.
        Assert.Contains("limitmovetxt=19", screen);
        Assert.True(lm.Jewel1Countdown <= 7); // the line's three jewels of type 0 count down the requirement
        // The refill leaves every cell full.
        Assert.Equal(72, Tiles(g));
        Assert.False(g.CheckCreateMatched());
        Assert.False(g.matched);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SwapWithoutLineMovesBothBackAndCostsNothing()
    {
        var g = Level();
        var lm = Play.Find<LevelManager>();
        var before = Host.Run("show");
        Host.Run("tap 0 0");
        Host.Run("tap 5 5"); // too far to swap: selects this tile instead
        var screen = Host.Run("tap 5 6");
        // Right after the tap, 5,5 and 5,6 show swapped.
        Assert.Equal((Cell(before, 5, 6), Cell(before, 5, 5)), (Cell(screen, 5, 5), Cell(screen, 5, 6)));
        Assert.Equal(Cell(before, 0, 0), Cell(screen, 0, 0));
        screen = Host.Run("wait 2");
        // The last 9 lines are the board. After the swap back it matches the board from before.
        Assert.Equal(before.Split('\n')[^9..], screen.Split('\n')[^9..]);
        foreach (var (x, y) in new[] { (5, 5), (5, 6) })
        {
            // Both tiles are back at their own cell's position and coordinates.
            Assert.Equal(new Vector3(x - GridManager.Fixcenter_x, y - GridManager.Fixcenter_y, 0), g.Grid[x, y].GO.transform.position);
            Assert.Equal(new GridManager.XY(x, y), g.Grid[x, y].TileControl.MyXY);
        }
        // A swap that makes no line spends no move and scores nothing.
        Assert.Equal(20, lm.MovesCountDown);
        Assert.Equal(0, lm.Score);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LineMadeByTheFallIsClearedBeforeTheTurnEnds()
    {
        // 3 3 3 down column 5 (5,4 swapped in from 6,4); the 1 at 5,5 falls beside the 1 1 at 3,2 and 4,2
        var g = Level("533 643 421 551");
        var lm = Play.Find<LevelManager>();
        Host.Run("tap 6 4");
        Host.Run("tap 5 4");
        var screen = Host.Run("wait 4");
        // Two lines of three at 10 a cell.
        Assert.True(lm.Score >= 60);
        // The third line from the end is row 2.
        Assert.Equal("4 5 0 3 4 5 4 5", screen.Split('\n')[^3].Trim()); // row 2 after both clears
        Assert.False(g.CheckCreateMatched());
        Assert.False(g.matched);
        // A line made by the fall is part of the same turn and costs no second move.
        Assert.Equal(19, lm.MovesCountDown);
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData("140 240 350", 3, 5, 3, 4, 3, 4, "0V")] // 4 in a row: a stripe at the moved tile
    [InlineData("420 530", 5, 3, 4, 3, 4, 1, "0H")]     // 4 in a column: it falls to the line's bottom
    [InlineData("140 240 540 350", 3, 5, 3, 4, 3, 4, "C")] // 5 in a row: a colour tile
    [InlineData("340 260 230", 2, 3, 2, 4, 2, 4, "E")]   // row 4 and column 2 cross: a bomb where they cross
    public void LinesOfFourOrFiveOrThatCrossLeaveTheirTile(string cells, int ax, int ay, int bx, int by, int x, int y, string tile)
    {
        var g = Level(cells);
        Host.Run($"tap {ax} {ay}");
        Host.Run($"tap {bx} {by}");
        var screen = Host.Run("wait 4");
        // A cell shows its jewel type and then the special's letter, so only the end is compared.
        Assert.EndsWith(tile, Cell(screen, x, y));
        if (tile == "C") Assert.Equal(10, g.Grid[x, y].TileType);
        // Counted over the 9 board lines: the new special tile is the only letter left.
        Assert.Equal(1, screen.Split('\n')[^9..].Sum(l => l.Count(char.IsLetter)));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BoardWithNoMoveLeftIsMixed()
    {
        var g = Level("340"); // after this board's one move, the refill leaves no move (seed 1)
        Host.Run("tap 2 5");
        Host.Run("tap 2 4");
        // Polls every 0.02 s, for up to 6 s, until the refill leaves no move.
        for (int n = 0; n < 300 && !g.CheckNoMatched4(); n++) Host.Run("wait 0.02");
        Assert.True(g.CheckNoMatched4());
        Host.Run("wait 2");
        // 2 s later the board has been mixed and has a move again.
        Assert.False(g.CheckNoMatched4());
        Assert.NotNull(g.SuggestMatched());
        Assert.False(g.CheckCreateMatched());
        Assert.Equal(72, Tiles(g));
        Assert.False(GameManager.is_move_down);
        Assert.Empty(Engine.Errors);
    }
}
