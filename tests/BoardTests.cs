/*
 * Starts the level scene on level 1 and checks its screen text and first requirement label, and
 * that on its 8-wide grid CheckCreateMatched is false while SuggestMatched finds something.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests
{
    [Fact]
    public void LevelSceneShowsLevelOneFromItsFile()
    {
        GridManager.LEVEL_SELECTED = 1;
        Play.Start(4);
        var screen = Host.Run("wait 1");
        Assert.Contains("LEVEL 1", screen);
        Assert.Contains("limitmovetxt=20", screen);
        Assert.Equal("Get  10  this candy", Play.Find<LevelManager>().ShowRequireTxt[0].text);
        Assert.Contains("giftboxstartlevel", screen);
        var grid = Play.Find<GridManager>();
        Assert.Equal(8, grid.GridWidth);
        Assert.False(grid.CheckCreateMatched());
        Assert.NotNull(grid.SuggestMatched());
        Assert.Empty(Engine.Errors);
    }
}
