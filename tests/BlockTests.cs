/*
 * Drives the level scene through the Play and Host helpers to check a level file's limits and
 * requirements and the special blocks: ice, jewel blocks, a cage with its owl, and fruit. Each
 * block test opens a level, lays out its own board with Play.Board, swaps two tiles with a pair of
 * tap commands and lets time pass with wait. It then reads both the LevelManager and GridManager
 * state and the screen text that Host.Run returns. Every test ends by requiring Engine.Errors to
 * be empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class BlockTests
{
    /// <summary>
    /// Level 2 has a 90-second limit and no move limit, and asks for 8 of requirement 0; level 5
    /// has 30 moves and asks for 2 of requirement 9 and 1 of requirement 12.
    /// </summary>
    [Theory]
    [InlineData(2, 0, 90, new[] { 0 }, new[] { 8 })]
    [InlineData(5, 30, 0, new[] { 9, 12 }, new[] { 2, 1 })]
    public void ALevelFileGivesTheLevelManagerItsLimitStarsAndRequirements(int level, int moves, int seconds, int[] required, int[] counts)
    {
        // The level scene, 4, takes its level from this static, so it is set before the scene
        // starts.
        GridManager.LEVEL_SELECTED = level;
        Play.Start(4);
        var lm = Play.Find<LevelManager>();
        var screen = Host.Run("show");
        // A limit counts as set only when its value is positive, so level 2 must give (false, 0,
        // true, 90).
        Assert.Equal((moves > 0, moves, seconds > 0, seconds), (lm.limitmove, lm.MovesCountDown, lm.limittime, lm.TimesCountDown));
        Assert.Contains(moves > 0 ? "limitmovetxt=" + moves : "limittimetxt=" + seconds, screen);
        Assert.Equal((30, 400, 600), (lm.score1Star, lm.score2Star, lm.score3Star));
        // allrequire holds 13 flags; the indexes that are set, in ascending order, must be exactly
        // the required ones, 9 and 12 for level 5.
        Assert.Equal(required, Enumerable.Range(0, 13).Where(i => lm.allrequire[i]));
        Assert.Equal(counts, required.Select(i => lm.totalrequireoption[i]));
        // The screen numbers the requirements from 0 in that order, so level 5 must show
        // optiontxt0=2 | optiontxt1=1.
        Assert.Contains(string.Join(" | ", counts.Select((c, i) => "optiontxt" + i + "=" + c)), screen);
    }

    /// <summary>
    /// Turns grid coordinates into the world position of that cell by taking off the grid's centre
    /// offsets, so tile positions can be compared exactly.
    /// </summary>
    static Vector3 Cell(int x, int y) => new Vector3(x - GridManager.Fixcenter_x, y - GridManager.Fixcenter_y, 0);

    [Fact]
    public void IceUnderAClearedTileBreaksAndCountsDown()
    {
        var lm = Open(2);
        // Swapping 4,4 and 4,5 makes a line of 5s on the ice at 2..4,4.
        Play.Board("01234501", "23450123", "45012345", "01235501", "23550123", "45012345", "01234501", "23450123", "45012345");
        Host.Run("tap 4 4");
        Host.Run("tap 4 5");
        var screen = Host.Run("wait 2");
        var ice = Engine.Objects.Select(o => o.GetComponent<JellyBreak>()).Where(j => j != null).Select(j => j.transform.position).ToList();
        // The ice count falls from 8, level 2's requirement above, by the three cleared cells to
        // 5, and five ice pieces remain, none under the line.
        Assert.Equal(5, lm.IceBlockCountDown);
        Assert.Contains("optiontxt0=5", screen);
        Assert.Equal(5, ice.Count);
        Assert.DoesNotContain(ice, p => p == Cell(2, 4) || p == Cell(3, 4) || p == Cell(4, 4));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ALineThroughAJewelBlocksJewelBreaksItIntoATile()
    {
        var lm = Open(4);
        var g = Play.Find<GridManager>();
        var block = g.JewelBlockObject[5, 3].GetComponent<JewelBlock>();
        Assert.Equal(2, g.MapJewelBlock[5, 3]);
        // Hit is set before the swap; afterwards the cell must be a plain level-1 cell with no
        // block index left (-1) and tile type 2.
        block.Hit = 1;
        // Swapping 3,3 and 3,4 makes a line of 2s with the block's jewel at 5,3.
        Play.Board("01234501", "23450123", "45012345", "0##34##1", "23420123", "4BB12BB5", "01234501", "#345012#", "#501234#");
        Host.Run("tap 3 3");
        Host.Run("tap 3 4");
        var screen = Host.Run("wait 2");
        Assert.Equal(3, lm.SpiderBlockCountDown);
        Assert.Contains("optiontxt0=3", screen);
        // A destroyed component compares equal to null through the Object == operator, so this
        // holds once the block has been destroyed.
        Assert.True(block == null);
        Assert.Equal(1, g.MapLevel[5, 3]);
        Assert.Equal(-1, g.MapJewelBlock[5, 3]);
        Assert.Equal(2, g.Grid[5, 3].TileType);
        // Row y = 3 on the screen must show x = 5 as a plain 2, while the block cells at 1, 2 and
        // 6 still show as B with a digit.
        Assert.Matches(@"\n\d B1 B0 \d \d 2 B4 \d\n", screen);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ClearedTilesBesideACageHitItUntilItsAnimalLeavesAndTilesFillIt()
    {
        var lm = Open(3);
        var g = Play.Find<GridManager>();
        var cage = Play.Find<CageBlock>();
        var owl = Play.Find<OwlAnimation>();
        var perch = owl.transform.position;
        // The cage fills the four G cells at 3..4,4..5; one line beside it raises Hit from 6 to 7
        // and sets the owl's wake flag.
        cage.Hit = 6;
        Host.Run("wait 1");
        // A line of 5s at 5,3..5 beside the cage, then one of 0s at 2..4,3 under it.
        Play.Board("01234501", "23450123", "45012345", "012GG501", "234GG523", "45012345", "01234501", "23450123", "45012345");
        Host.Run("tap 5 3");
        Host.Run("tap 5 2");
        Host.Run("wait 0.3");
        Assert.Equal(7, cage.Hit);
        Assert.True(owl.GetComponent<Animator>().GetBool("wake"));
        Host.Run("wait 2");
        // Swapping 4,3 with 4,2 brings a 0 to 4,3, next to the 0s at 2,3 and 3,3, just below the
        // cage.
        Play.Board("01234501", "23450123", "45012345", "012GG501", "234GG123", "45002345", "01230501", "23450123", "45012345");
        Host.Run("tap 4 3");
        Host.Run("tap 4 2");
        var screen = Host.Run("wait 0.5");
        // The owl flies: it rises straight up out of the cage.
        Assert.True(owl.gameObject.activeInHierarchy);
        // Its x is unchanged and its y is more than half a unit above where it sat, so the move is
        // straight up.
        Assert.Equal(perch.x, owl.transform.position.x);
        Assert.True(owl.transform.position.y > perch.y + 0.5f);
        Assert.False(cage.cage.activeSelf || cage.number1.activeInHierarchy || cage.number2.activeInHierarchy);
        Assert.Equal(0, lm.AnimalCountdown);
        Assert.Contains("optiontxt0=0", screen);
        // No G cell may be left on the screen once the cage is gone.
        Assert.DoesNotContain(" G ", screen);
        Host.Run("wait 3");
        Assert.False(owl.gameObject.activeSelf);
        // Three seconds later the owl is hidden and the cage's four cells hold ordinary tiles of
        // types 0 to 5.
        foreach (var (x, y) in new[] { (3, 4), (4, 4), (3, 5), (4, 5) })
        {
            Assert.Equal(1, g.MapLevel[x, y]);
            Assert.InRange(g.Grid[x, y].TileType, 0, 5);
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FruitDropsFromTheTopAndIsTakenOffAtTheBottomRow()
    {
        // The seed fixes the refills, so the fruit always drops into column 6 and sits at 6,8.
        var lm = Open(5, seed: 6);
        // A line of 0s at 5..7,3: the columns refill and the fruit drops into one of them.
        Play.Board("01234501", "23450123", "45012345", "01234501", "23450120", "45012005", "01GGG501", "23GGG123", "45GGG345");
        Host.Run("tap 7 3");
        var screen = Host.Run("tap 7 4");
        // Right after the swap the fruit has not appeared yet.
        Assert.DoesNotContain("F", screen);
        screen = Host.Run("wait 2");
        // The seventh cell of that screen line, x = 6, shows the fruit, which is the object read
        // from Grid[6,8] next.
        Assert.StartsWith("0 1 2 3 4 4 F 4", screen.Split('\n')[3]);
        var fruit = Play.Find<GridManager>().Grid[6, 8].GO;
        // Boost 2 is pressed and then used on 6,4; the board that follows has the stripe there.
        Host.Run("press ClickBoostEvent 2");
        Host.Run("tap 6 4");
        // A line of 0s through the vertical stripe at 6,4 clears the column under the fruit.
        Play.Board("012345F1", "23450123", "45012345", "01234051", "234521.0", "45012345", "01GGG501", "23GGG123", "45GGG345");
        Host.Run("tap 5 4");
        Host.Run("tap 5 5");
        screen = Host.Run("wait 3");
        // Level 5 asks for 2 of requirement 9, shown as optiontxt0, so taking this fruit off
        // leaves 1.
        Assert.Equal(1, lm.FruitsCountdown);
        Assert.Contains("optiontxt0=1", screen);
        Assert.True(fruit == null);
        Assert.Empty(Engine.Errors);
    }
}
