using System.Linq;
using Xunit;
using static Play;
using static GridManager.Special;

// Special tiles firing, the combos, the boosters, the hammer and the gift box (level 1).
public class SpecialTests
{
    // Makes the tile at x,y special, as a booster does (a colour tile is of type 10).
    static void Set(GridManager g, int x, int y, GridManager.Special s)
    {
        // A colour tile also needs type 10, as one made by a line of five has.
        if (s == Color) g.Grid[x, y].TileType = 10;
        g.Grid[x, y].special = s;
        g.Grid[x, y].pre_blow_up = true;
    }

    // Runs frames until the first clearing and returns how many cells it cleared (each adds `addscore`, 10).
    static int FirstClear()
    {
        var lm = Play.Find<LevelManager>();
        int before = lm.Score;
        // Waits at most 120 x 0.02 = 2.4 s. If the score does not change, this returns 0.
        for (int n = 0; n < 120 && lm.Score == before; n++) Host.Run("wait 0.02");
        return (lm.Score - before) / 10;
    }


    // The move 2,5 down makes 0 0 0 along row 4; the special sits in the line at 3,4 (and a second one at 6,4).
    [Theory]
    [InlineData(Horizontal, None, 8)]            // row 4
    [InlineData(Vertical, None, 11)]             // column 3 and the line
    [InlineData(Explosive, None, 9)]             // the 3x3 around it
    [InlineData(CrossLR, None, 17)]              // both diagonals and the line
    [InlineData(LeftRightHorVer, None, 30)]      // row, column and both diagonals
    [InlineData(Horizontal, Vertical, 16)]       // row 4, whose stripe at 6,4 fires column 6 in turn
    public void SpecialTileClearedInALineFires(GridManager.Special special, GridManager.Special second, int cleared)
    {
        var g = Level("340");
        // Sound must be on before the check below that combo_bom or combo_thunder is playing.
        ButtonClick.offsound = false;
        Set(g, 3, 4, special);
        // 6,4 is outside the line but in row 4, so only a stripe along row 4 reaches it. For
        // Horizontal with Vertical: 8 cells of row 4 + 9 of column 6 - the shared 6,4 = 16.
        if (second != None) Set(g, 6, 4, second);
        Host.Run("tap 2 5");
        Host.Run("tap 2 4");
        Assert.Equal(cleared, FirstClear());
        // A bomb plays combo_bom. Every other special plays combo_thunder.
        Assert.True((special == Explosive ? g.combo_bom : g.combo_thunder).isPlaying);
        Host.Run("wait 4");
        // The refill fills all 72 cells again.
        Assert.Equal(72, Tiles(g));
        Assert.Empty(UnityEngine.Engine.Errors);
    }

    // Two special tiles side by side, 3,4 (type 5) tapped first and 4,4 (type 0) second; 12 tiles of each type.
    [Theory]
    [InlineData("is_switchcolor", Color, None, 13)]             // every 0 and the colour tile
    [InlineData("is_switchVH", Horizontal, Vertical, 16)]       // row 4 and column 4
    [InlineData("is_switchVH_E", Horizontal, Explosive, 42)]    // rows 3-5 and columns 3-5
    [InlineData("is_switchcolor_VH", Horizontal, Color, 60)]    // every 5 a stripe (H or V drawn, seeded), fired
    [InlineData("is_switchcolor_color", Color, Color, 72)]      // the board
    [InlineData("is_switchcolor_E", Color, Explosive, 68)]      // every 0 a bomb, fired
    [InlineData("is_switchE_E", Explosive, Explosive, 25)]      // the 5x5 around 4,4
    public void SwappingTwoSpecialsPlaysTheirCombo(string flag, GridManager.Special first, GridManager.Special second, int cleared)
    {
        // In the pattern, 3,4 is type (3 + 8) % 6 = 5 and 4,4 is type 0. For is_switchVH_E: rows
        // 3-5 (24) + columns 3-5 (27) - their 3x3 overlap (9) = 42.
        var g = Level();
        var lm = Play.Find<LevelManager>();
        Set(g, 3, 4, first);
        Set(g, 4, 4, second);
        // A static field of PlayerInput, so GetValue takes null.
        var field = typeof(PlayerInput).GetField(flag);
        Host.Run("tap 3 4");
        Host.Run("tap 4 4");
        // The flag is raised by the swap and cleared by the time the first clear has scored.
        Assert.True((bool)field.GetValue(null));
        Assert.Equal(cleared, FirstClear());
        Assert.False((bool)field.GetValue(null));
        // A combo spends one move, like any swap.
        Assert.Equal(19, lm.MovesCountDown);
        Host.Run("wait 5");
        Assert.Equal(72, Tiles(g));
        Assert.Empty(UnityEngine.Engine.Errors);
    }

    [Theory]
    [InlineData(1, "H")]
    [InlineData(2, "V")]
    [InlineData(3, "Y")] // CrossLR
    [InlineData(4, "Z")] // LeftRightHorVer
    public void BoosterPutsItsSpecialOnTheTappedTile(int item, string letter)
    {
        Level();
        var g2 = Play.Find<GameManager2>();
        // The array is in booster order, items 1 to 4.
        int Count() => new[] { g2.BoostHorizontal, g2.BoostVertical, g2.BoostBom, g2.BoostColor }[item - 1];
        // One of each, so one use brings the count to 0 and the next press opens the shop.
        g2.BoostHorizontal = g2.BoostVertical = g2.BoostBom = g2.BoostColor = 1;
        Host.Run("press ClickBoostEvent " + item);
        var screen = Host.Run("tap 3 4");
        // In the pattern 3,4 is a type 5 jewel.
        Assert.Equal("5" + letter, Cell(screen, 3, 4));
        Assert.Equal(0, Count());
        // At a count of 0 the press opens the shop and the count stays 0.
        screen = Host.Run("press ClickBoostEvent " + item);
        Assert.Contains("menuShopItem", screen);
        Assert.True(g2.blackitem.activeSelf);
        Assert.Equal(0, Count());
        Assert.Empty(UnityEngine.Engine.Errors);
    }

    [Fact]
    public void HammerClearsTheTappedTile()
    {
        var g = Level();
        var g2 = Play.Find<GameManager2>();
        Host.Run("press ClickBoostEvent 5");
        Host.Run("tap 3 4");
        // The count after one use.
        Assert.Equal(2, g2.Hammer);
        // The hammer clears only the tapped cell.
        Assert.Equal(1, FirstClear());
        Host.Run("wait 3");
        Assert.Equal(72, Tiles(g));
        Assert.False(Play.Find<PlayerInput>().HammerAnimation.activeSelf);
        Assert.Empty(UnityEngine.Engine.Errors);
    }

    [Fact]
    public void ShopOpenedAtACountOfZeroClosesAndTheNextMovePlays()
    {
        Level("340");
        var lm = Play.Find<LevelManager>();
        var g2 = Play.Find<GameManager2>();
        // With no hammer left, the press opens the shop.
        g2.Hammer = 0;
        Assert.Contains("menuShopItem", Host.Run("press ClickBoostEvent 5"));
        var screen = Host.Run("press CloseShop");
        Assert.DoesNotContain("menuShopItem", screen);
        Assert.False(g2.blackitem.activeSelf);
        Host.Run("tap 2 5");
        Host.Run("tap 2 4");
        Host.Run("wait 3");
        Assert.Equal(19, lm.MovesCountDown);
        Assert.Empty(UnityEngine.Engine.Errors);
    }

    [Fact]
    public void SwapTappedDuringTheHammersSwingLeavesTheBoardWhole()
    {
        var g = Level("340");
        Host.Run("press ClickBoostEvent 5");
        // The hammer is armed and 2,2 tapped, so it is still swinging while the move below is
        // tapped.
        Host.Run("tap 2 2");
        Host.Run("tap 2 5");
        Host.Run("tap 2 4"); // the move in the hammer's column, before it lands
        Host.Run("wait 4");
        Assert.Equal(72, Tiles(g));
        // Every tile's own coordinates match its cell.
        Assert.All(Enumerable.Range(0, 72), i => Assert.Equal(new GridManager.XY(i % 8, i / 8), g.Grid[i % 8, i / 8].TileControl.MyXY));
        Assert.False(g.CheckCreateMatched());
        Assert.Empty(UnityEngine.Engine.Errors);
    }

    [Fact]
    public void HammerHitsTheJewelBlock()
    {
        GridManager.LEVEL_SELECTED = 4; // jewel blocks of hardness 2 at 1,3 2,3 5,3 6,3; 4 required
        Play.Start(4);
        Host.Run("press CloseStartReward");
        Host.Run("wait 1");
        Host.Run("press ButtonclickEvent startplay");
        var g = Play.Find<GridManager>();
        var lm = Play.Find<LevelManager>();
        // The block's jewel, which becomes the tile once the block is gone.
        int jewel = g.MapJewelBlock[1, 3];
        Host.Run("press ClickBoostEvent 5");
        Host.Run("tap 1 3");
        // The first hit takes hardness 2 to 1. The block still shows and the requirement stays at
        // 4.
        Assert.Equal("B" + jewel, Cell(Host.Run("wait 2"), 1, 3));
        Assert.Equal(4, lm.SpiderBlockCountDown);
        Host.Run("press ClickBoostEvent 5");
        Host.Run("tap 1 3");
        Host.Run("wait 3");
        // The second hit removes the block and the requirement drops to 3.
        Assert.Equal(-1, g.MapJewelBlock[1, 3]);
        Assert.Equal(1, g.MapLevel[1, 3]);
        Assert.Equal(3, lm.SpiderBlockCountDown);
        Assert.Equal(jewel, g.Grid[1, 3].TileType); // the block's jewel, now a tile
        Assert.Empty(UnityEngine.Engine.Errors);
    }

    // The gift box, opened before the start menu, gives one or two special tiles that land after "startplay".
    [Theory]
    [InlineData(1, 1)]
    [InlineData(5, 2)]
    public void GiftBoxTilesLandAfterStartplay(int seed, int tiles)
    {
        GridManager.LEVEL_SELECTED = 1;
        Play.Start(4, seed);
        Host.Run("wait 1");
        Host.Run("press ClickGiftBoxStartLevel");
        Host.Run("wait 1");
        Host.Run("press CloseStartReward");
        Host.Run("wait 2");
        var g = Play.Find<GridManager>();
        int Specials() => Enumerable.Range(0, 72).Count(i => g.Grid[i % 8, i / 8].special != None);
        // The gift's tiles are not placed before startplay.
        Assert.Equal(0, Specials());
        Host.Run("press ButtonclickEvent startplay");
        Host.Run("wait 3");
        Assert.Equal(tiles, Specials());
        var set = Enumerable.Range(0, 72).Select(i => g.Grid[i % 8, i / 8]).Where(t => t.special != None).ToList();
        Assert.All(set, t => Assert.Contains(t.special, new[] { Horizontal, Vertical, CrossLR, LeftRightHorVer }));
        Assert.All(set, t => Assert.True(t.pre_blow_up));
        var lm = Play.Find<LevelManager>();
        Assert.False(lm.item_reward1.activeSelf || lm.item_reward2.activeSelf);
        Assert.Empty(UnityEngine.Engine.Errors);
    }
}
