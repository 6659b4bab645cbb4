/*
 * Finds, checks and resolves lines of three or more equal tiles on a two-dimensional board held in
 * the partial class's Grid, MapLevel, MapJewelBlock and JewelBlockObject arrays. The arrays are
 * indexed [x, y], and y = 0 is the bottom row. SuggestMatched looks for one move that would form a
 * line, and CheckCreateMatched reports whether a line already exists. After a clear, GravityCheck
 * drops each column and chains into ReplaceTile1Column, which spawns new tiles above the board.
 * Tiles report through ReportTileMovement and ReportTileStopped, and the last stop triggers
 * CheckAfterMoveDone. The three SpecialDiamond methods fire a matched tile's old special into
 * tilesToDestroy, give it a new special, and lift it off the grid into posSpecialCreated and
 * tileSpecialCreated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class GridManager : MonoBehaviour
{
    /// <summary>
    /// Returns three coordinates for the first possible move found. They are an anchor tile and two
    /// tiles of its type placed so that sliding one of them into the remaining gap cell completes a
    /// line of three. Every horizontal shape is tried across the whole grid before any vertical
    /// shape. Null means neither pass found a shape, so callers must check for it.
    /// </summary>
    public List<XY> SuggestMatched()
    {
        // The list is filled only just before a return, so a non-null result always holds exactly
        // three entries: the anchor first, then the two partners.
        List<XY> list = new List<XY>();
        for (int k = 0; k < this.GridWidth; k++)
        {
            for (int l = 0; l < this.GridHeight; l++)
            {
                // The anchor must sit on a playable cell (MapLevel 1) and hold a real tile.
                // Partners go through CheckForTileType2, which rejects cells off the board and
                // MapLevel 0 cells. Each gap cell read directly from Grid below lies within the
                // span of the anchor and a partner that passed that range check, so the read stays
                // in bounds.
                if (this.MapLevel[k, l] == 1 && this.Grid[k, l].TileType >= 0)
                {
                    int tileType = this.Grid[k, l].TileType;
                    // Shape: a pair at (k, l) and (k+1, l), with the third tile one row down at
                    // (k+2, l-1). Moving it up into the gap (k+2, l) makes the row. The gap only
                    // has to hold a tile with type 0 or more. Example: anchor (3, 4) checks (4, 4)
                    // and (5, 3), and the gap is (5, 4).
                    if (this.CheckForTileType2(k + 1, l, tileType) && this.CheckForTileType2(k + 2, l - 1, tileType))
                    {
                        if (this.Grid[k + 2, l].TileType >= 0)
                        {
                            list.Add(new XY(k, l));
                            list.Add(new XY(k + 1, l));
                            list.Add(new XY(k + 2, l - 1));
                            return list;
                        }
                    }
                    // Mirror of the shape above, with the third tile one row up at (k+2, l+1) and
                    // the same gap (k+2, l).
                    if (this.CheckForTileType2(k + 1, l, tileType) && this.CheckForTileType2(k + 2, l + 1, tileType))
                    {
                        if (this.Grid[k + 2, l].TileType >= 0)
                        {
                            list.Add(new XY(k, l));
                            list.Add(new XY(k + 1, l));
                            list.Add(new XY(k + 2, l + 1));
                            return list;
                        }
                    }
                    // Split pair at (k, l) and (k+2, l) with the gap (k+1, l) between them. The
                    // third tile sits above the gap at (k+1, l+1) and drops into it.
                    if (this.CheckForTileType2(k + 2, l, tileType) && this.CheckForTileType2(k + 1, l + 1, tileType))
                    {
                        if (this.Grid[k + 1, l].TileType >= 0)
                        {
                            list.Add(new XY(k, l));
                            list.Add(new XY(k + 2, l));
                            list.Add(new XY(k + 1, l + 1));
                            return list;
                        }
                    }
                    // The same split pair, with the third tile below the gap at (k+1, l-1).
                    if (this.CheckForTileType2(k + 2, l, tileType) && this.CheckForTileType2(k + 1, l - 1, tileType))
                    {
                        if (this.Grid[k + 1, l].TileType >= 0)
                        {
                            list.Add(new XY(k, l));
                            list.Add(new XY(k + 2, l));
                            list.Add(new XY(k + 1, l - 1));
                            return list;
                        }
                    }
                    // Here the anchor is the lone tile. Its partners form a pair on row l-1 at k+1
                    // and k+2, and moving the anchor down into (k, l-1) completes that row.
                    if (this.CheckForTileType2(k + 1, l - 1, tileType) && this.CheckForTileType2(k + 2, l - 1, tileType))
                    {
                        if (this.Grid[k, l - 1].TileType >= 0)
                        {
                            list.Add(new XY(k, l));
                            list.Add(new XY(k + 1, l - 1));
                            list.Add(new XY(k + 2, l - 1));
                            return list;
                        }
                    }
                    // Same as above with the pair on row l+1, so the anchor moves up into (k,
                    // l+1).
                    if (this.CheckForTileType2(k + 1, l + 1, tileType) && this.CheckForTileType2(k + 2, l + 1, tileType))
                    {
                        if (this.Grid[k, l + 1].TileType >= 0)
                        {
                            list.Add(new XY(k, l));
                            list.Add(new XY(k + 1, l + 1));
                            list.Add(new XY(k + 2, l + 1));
                            return list;
                        }
                    }
                    // In-line shape: the anchor, a gap at k+1, then a pair at k+2 and k+3. Sliding
                    // the anchor right fills the gap. Example: anchor (0, 2) needs (2, 2) and (3,
                    // 2), and the gap is (1, 2).
                    if (this.CheckForTileType2(k + 2, l, tileType) && this.CheckForTileType2(k + 3, l, tileType))
                    {
                        if (this.Grid[k + 1, l].TileType >= 0)
                        {
                            list.Add(new XY(k, l));
                            list.Add(new XY(k + 2, l));
                            list.Add(new XY(k + 3, l));
                            return list;
                        }
                    }
                    // In-line shape: a pair at k and k+1, a gap at k+2, and a lone tile at k+3
                    // that slides left into the gap.
                    if (this.CheckForTileType2(k + 1, l, tileType) && this.CheckForTileType2(k + 3, l, tileType))
                    {
                        if (this.Grid[k + 2, l].TileType >= 0)
                        {
                            list.Add(new XY(k, l));
                            list.Add(new XY(k + 1, l));
                            list.Add(new XY(k + 3, l));
                            return list;
                        }
                    }
                }
            }
        }
        // Vertical pass: the same eight shapes transposed, scanning row by row with j as x and i
        // as y. It is reached only when no horizontal shape exists anywhere on the board.
        for (int i = 0; i < this.GridHeight; i++)
        {
            for (int j = 0; j < this.GridWidth; j++)
            {
                if (this.MapLevel[j, i] == 1 && this.Grid[j, i].TileType >= 0)
                {
                    int tileType = this.Grid[j, i].TileType;
                    // Pair at (j, i) and (j, i+1), with the third tile one column left at (j-1,
                    // i+2); it moves into the gap (j, i+2).
                    if (this.CheckForTileType2(j, i + 1, tileType) && this.CheckForTileType2(j - 1, i + 2, tileType))
                    {
                        if (this.Grid[j, i + 2].TileType >= 0)
                        {
                            list.Add(new XY(j, i));
                            list.Add(new XY(j, i + 1));
                            list.Add(new XY(j - 1, i + 2));
                            return list;
                        }
                    }
                    // Mirror with the third tile one column right at (j+1, i+2).
                    if (this.CheckForTileType2(j, i + 1, tileType) && this.CheckForTileType2(j + 1, i + 2, tileType))
                    {
                        if (this.Grid[j, i + 2].TileType >= 0)
                        {
                            list.Add(new XY(j, i));
                            list.Add(new XY(j, i + 1));
                            list.Add(new XY(j + 1, i + 2));
                            return list;
                        }
                    }
                    // Split pair at (j, i) and (j, i+2), with a third tile right of the gap (j,
                    // i+1).
                    if (this.CheckForTileType2(j, i + 2, tileType) && this.CheckForTileType2(j + 1, i + 1, tileType))
                    {
                        if (this.Grid[j, i + 1].TileType >= 0)
                        {
                            list.Add(new XY(j, i));
                            list.Add(new XY(j, i + 2));
                            list.Add(new XY(j + 1, i + 1));
                            return list;
                        }
                    }
                    // Split pair with the third tile left of the gap at (j-1, i+1).
                    if (this.CheckForTileType2(j, i + 2, tileType) && this.CheckForTileType2(j - 1, i + 1, tileType))
                    {
                        if (this.Grid[j, i + 1].TileType >= 0)
                        {
                            list.Add(new XY(j, i));
                            list.Add(new XY(j, i + 2));
                            list.Add(new XY(j - 1, i + 1));
                            return list;
                        }
                    }
                    // The anchor is the lone tile. Its partners are stacked in column j-1, and the
                    // anchor moves left into (j-1, i).
                    if (this.CheckForTileType2(j - 1, i + 1, tileType) && this.CheckForTileType2(j - 1, i + 2, tileType))
                    {
                        if (this.Grid[j - 1, i].TileType >= 0)
                        {
                            list.Add(new XY(j, i));
                            list.Add(new XY(j - 1, i + 1));
                            list.Add(new XY(j - 1, i + 2));
                            return list;
                        }
                    }
                    // The anchor is the lone tile with partners stacked in column j+1, and it
                    // moves right into (j+1, i).
                    if (this.CheckForTileType2(j + 1, i + 1, tileType) && this.CheckForTileType2(j + 1, i + 2, tileType))
                    {
                        if (this.Grid[j + 1, i].TileType >= 0)
                        {
                            list.Add(new XY(j, i));
                            list.Add(new XY(j + 1, i + 1));
                            list.Add(new XY(j + 1, i + 2));
                            return list;
                        }
                    }
                    // In-column shape: the anchor, a gap at i+1, and a pair at i+2 and i+3.
                    if (this.CheckForTileType2(j, i + 2, tileType) && this.CheckForTileType2(j, i + 3, tileType))
                    {
                        if (this.Grid[j, i + 1].TileType >= 0)
                        {
                            list.Add(new XY(j, i));
                            list.Add(new XY(j, i + 2));
                            list.Add(new XY(j, i + 3));
                            return list;
                        }
                    }
                    // In-column shape: a pair at i and i+1, a gap at i+2, and a lone tile at i+3.
                    if (this.CheckForTileType2(j, i + 1, tileType) && this.CheckForTileType2(j, i + 3, tileType))
                    {
                        if (this.Grid[j, i + 2].TileType >= 0)
                        {
                            list.Add(new XY(j, i));
                            list.Add(new XY(j, i + 1));
                            list.Add(new XY(j, i + 3));
                            return list;
                        }
                    }
                }
            }
        }
        // No candidate move in either direction.
        return null;
    }

    /// <summary>
    /// Returns true when the board already holds a run of three or more equal types in any column
    /// or row; the board is only read. A cell's type is its MapJewelBlock value when that is 0 or
    /// more, otherwise its tile's TileType. Columns are walked first (x outer, y inner), then rows.
    /// </summary>
    public bool CheckCreateMatched()
    {
        // lineTiles holds the run being built along the current line. matchedTiles collects every
        // finished run of length three or more.
        List<XY> lineTiles = new List<XY>();
        List<XY> matchedTiles = new List<XY>();
        for (int i = 0; i < this.GridWidth; i++)
        {
            // Both trackers are reset for every column, so a run never carries over from the top
            // of one column into the bottom of the next.
            int tileType = -1;
            int lastTileType = -1;
            // Flushes the run left over from the previous column. The last column has no following
            // iteration, so its run is flushed by the end-of-board check inside the inner loop.
            if (lineTiles.Count >= 3)
            {
                matchedTiles.AddRange(lineTiles);
            }
            lineTiles.Clear();
            for (int j = 0; j < this.GridHeight; j++)
            {
                if (this.MapJewelBlock[i, j] >= 0)
                {
                    tileType = this.MapJewelBlock[i, j];
                }
                else
                {
                    tileType = this.Grid[i, j].TileType;
                }
                // A run breaks on a type change, on a cell that is not playable (MapLevel not 1)
                // and holds no jewel block object, or on an empty cell (-1). The breaking cell is
                // still appended below and starts the next run, so an empty cell always begins a
                // run that the next cell breaks again. Example: types 2, 2, 2, 5 up a column. The
                // 5 ends a run of three, which is kept, and a new run starts at the 5.
                if (tileType != lastTileType || (this.MapLevel[i, j] != 1 && this.JewelBlockObject[i, j] == null) || tileType == -1)
                {
                    if (lineTiles.Count >= 3)
                    {
                        matchedTiles.AddRange(lineTiles);
                    }
                    lineTiles.Clear();
                }
                lineTiles.Add(new XY(i, j));
                lastTileType = tileType;
                // Fires only on the very last cell of the board, where no later break or next
                // column would flush the run.
                if (j == this.GridHeight - 1 && i == this.GridWidth - 1 && lineTiles.Count >= 3)
                {
                    matchedTiles.AddRange(lineTiles);
                }
            }
        }
        // Empties the run so the row pass starts fresh; the last column's run was already flushed
        // above.
        lineTiles.Clear();
        for (int k = 0; k < this.GridHeight; k++)
        {
            int tileType = -1;
            int lastTileType = -1;
            if (lineTiles.Count >= 3)
            {
                // Row runs are merged without duplicates, because a cell can belong to both a
                // column run and a row run.
                for (int l = 0; l < lineTiles.Count; l++)
                {
                    if (!matchedTiles.Contains(lineTiles[l]))
                    {
                        matchedTiles.Add(lineTiles[l]);
                    }
                }
            }
            lineTiles.Clear();
            for (int m = 0; m < this.GridWidth; m++)
            {
                if (this.MapJewelBlock[m, k] >= 0)
                {
                    tileType = this.MapJewelBlock[m, k];
                }
                else
                {
                    tileType = this.Grid[m, k].TileType;
                }
                // Same break rules as the column pass, applied along row k.
                if (tileType != lastTileType || (this.MapLevel[m, k] != 1 && this.JewelBlockObject[m, k] == null) || tileType == -1)
                {
                    if (lineTiles.Count >= 3)
                    {
                        for (int n = 0; n < lineTiles.Count; n++)
                        {
                            if (!matchedTiles.Contains(lineTiles[n]))
                            {
                                matchedTiles.Add(lineTiles[n]);
                            }
                        }
                    }
                    lineTiles.Clear();
                }
                lineTiles.Add(new XY(m, k));
                lastTileType = tileType;
                // End-of-board flush for the last row, mirroring the column pass.
                if (k == this.GridHeight - 1 && m == this.GridWidth - 1 && lineTiles.Count >= 3)
                {
                    for (int n = 0; n < lineTiles.Count; n++)
                    {
                        if (!matchedTiles.Contains(lineTiles[n]))
                        {
                            matchedTiles.Add(lineTiles[n]);
                        }
                    }
                }
            }
        }
        // Only whether any run was collected matters for the result.
        if (matchedTiles.Count != 0)
        {
            lineTiles.Clear();
            matchedTiles.Clear();
            return true;
        }
        else
        {
            lineTiles.Clear();
            matchedTiles.Clear();
            return false;
        }
    }

    /// <summary>
    /// True when (x, y) is on the board and matches tileType. A cell holding a jewel block object
    /// is judged by its MapJewelBlock value, even when its MapLevel is 0. Otherwise MapLevel 0
    /// cells never match. Coordinates off the board return false instead of indexing out of range.
    /// </summary>
    private bool CheckForTileType(int x, int y, int tileType)
    {
        if (x >= 0 && x < this.GridWidth && y >= 0 && y < this.GridHeight)
        {
            if (this.JewelBlockObject[x, y] != null)
            {
                return this.MapJewelBlock[x, y] == tileType;
            }
            if (this.MapLevel[x, y] == 0)
            {
                return false;
            }
            return this.Grid[x, y].TileType == tileType;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Same as CheckForTileType but without the jewel block case: only the Grid tile's type is
    /// compared. SuggestMatched uses this version, so jewel block values never count as partners
    /// there.
    /// </summary>
    private bool CheckForTileType2(int x, int y, int tileType)
    {
        if (x >= 0 && x < this.GridWidth && y >= 0 && y < this.GridHeight)
        {
            if (this.MapLevel[x, y] == 0)
            {
                return false;
            }
            return this.Grid[x, y].TileType == tileType;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Starts one coroutine per column so all columns fall together. It does not wait for them: it
    /// yields a single frame and ends.
    /// </summary>
    private IEnumerator GravityCheck()
    {
        for (int i = 0; i < this.GridWidth; i++)
        {
            base.StartCoroutine(this.GravityCheck1column(i));
        }
        yield return 0;
        yield break;
    }

    /// <summary>
    /// Walks the column bottom-up, counting empty cells (type -1). Each tile above them moves down
    /// by the count so far, so tile order is kept and the gaps gather at the top. Example: types
    /// [A, -1, -1, B, C] on y 0–4. B moves to y 1 and C to y 2.
    /// </summary>
    private IEnumerator GravityCheck1column(int index)
    {
        int missingTileCount = 0;
        for (int y = 0; y < this.GridHeight; y++)
        {
            if (this.Grid[index, y].TileType == -1)
            {
                missingTileCount++;
            }
            else
            {
                if (missingTileCount >= 1)
                {
                    // MoveBack is given the destination cell while the Grid entry moves at once.
                    // Grid therefore holds the final layout before the animation finishes, and the
                    // vacated cell gets a fresh Tile().
                    this.Grid[index, y].TileControl.MoveBack(new XY(index, y - missingTileCount));
                    this.Grid[index, y - missingTileCount] = this.Grid[index, y];
                    this.Grid[index, y] = new Tile();
                    // The 0.04 s pause staggers the falling tiles and happens only when a tile
                    // actually moves.
                    yield return new WaitForSeconds(0.04f);
                }
            }
        }
        // The refill for this column starts only after every move in it has been issued.
        base.StartCoroutine(this.ReplaceTile1Column(index));
        yield return 0;
        yield break;
    }

    /// <summary>
    /// Refills every column at once without first applying gravity.
    /// </summary>
    private IEnumerator ReplaceTiles()
    {
        for (int i = 0; i < this.GridWidth; i++)
        {
            base.StartCoroutine(this.ReplaceTile1Column(i));
        }
        yield return 0;
        yield break;
    }

    /// <summary>
    /// Counts empty cells anywhere in the column, then fills the top missingTileCount rows. These
    /// are the empty cells only once gravity has pushed every gap to the top. Example: GridHeight 9
    /// with 3 missing fills y 6, 7 and 8. Their objects spawn at board rows 9, 10 and 11 (before
    /// the Fixcenter offsets), so they enter from above.
    /// </summary>
    private IEnumerator ReplaceTile1Column(int index)
    {
        int missingTileCount = 0;
        for (int i = 0; i < this.GridHeight; i++)
        {
            if (this.Grid[index, i].TileType == -1)
            {
                missingTileCount++;
            }
        }
        for (int i = 0; i < missingTileCount; i++)
        {
            int tileY = this.GridHeight - missingTileCount + i;
            // Random.Range with int arguments excludes the upper bound, so the result is always a
            // valid TilePrefabs index.
            int randomTileType = UnityEngine.Random.Range(0, this.TilePrefabs.Length);
            if (tileY - 1 >= 0)
            {
                // Rerolls until the type differs from the tile directly below. For every new tile
                // after the first, that is the tile spawned on the previous pass, because its Grid
                // entry is written before the next pass. No two stacked new tiles share a type,
                // and the lowest one differs from the settled tile under it.
                while (randomTileType == this.Grid[index, tileY - 1].TileType)
                {
                    randomTileType = UnityEngine.Random.Range(0, this.TilePrefabs.Length);
                }
            }
            // x is the column minus the centering offset. y is GridHeight + i, so the spawn rows
            // sit above the board in the same order as their target rows.
            GameObject go = SimplePool.Spawn(this.TilePrefabs[randomTileType], new Vector2(index - GridManager.Fixcenter_x, this.GridHeight + i - GridManager.Fixcenter_y), Quaternion.identity);
            go.transform.SetParent(this.map);
            TileControl tileControl = go.GetComponent<TileControl>();
            tileControl.GridManager = this;
            // Every refilled tile starts with no special and is registered at its final cell right
            // away, although its object still sits above the board.
            this.Grid[index, tileY] = new Tile(randomTileType, go, tileControl, Special.None, false);
            // The object is named "x/y" after its grid cell.
            go.name = index + "/" + tileY;
            yield return new WaitForSeconds(0.04f);
        }
        yield return 0;
        yield break;
    }

    /// <summary>
    /// movingTiles counts tiles in motion. Each ReportTileMovement must be matched by one
    /// ReportTileStopped, because the board check below runs only when the count returns to zero.
    /// </summary>
    public void ReportTileMovement()
    {
        this.movingTiles++;
    }

    public void ReportTileStopped()
    {
        this.movingTiles--;
        // When alltilenomove is set, reaching zero does not trigger the board check.
        if (this.movingTiles == 0 && !this.alltilenomove)
        {
            this.CheckAfterMoveDone();
        }
    }

    /// <summary>
    /// Runs once every tile has stopped. If ClearLines reports that it cleared lines found by
    /// FindLines, the method returns at once. The pending special, fruit and level checks below run
    /// only on a pass where ClearLines returns false.
    /// </summary>
    private void CheckAfterMoveDone()
    {
        if (this.ClearLines(this.FindLines(), null, null)) return;
        // Applies a pending special only if pos_special_x is set (not -1) and the tile there has
        // type 0–6 with no special yet. The tile is marked pre_blow_up. Only pos_special_x is
        // reset afterwards, so it alone acts as the marker.
        if (this.pos_special_x != -1 && this.Grid[this.pos_special_x, this.pos_special_y].TileType >= 0 && this.Grid[this.pos_special_x, this.pos_special_y].TileType <= 6 && this.Grid[this.pos_special_x, this.pos_special_y].special == Special.None)
        {
            this.Grid[this.pos_special_x, this.pos_special_y].special = this.specialType;
            this.Grid[this.pos_special_x, this.pos_special_y].TileControl.SetSpriteSpecial(this.specialType);
            this.Grid[this.pos_special_x, this.pos_special_y].pre_blow_up = true;
        }
        this.particlecreatespecial.SetActive(false);
        this.pos_special_x = -1;
        GameManager.is_move_down = false;
        // A fruit that has reached row 0 leaves the board. FruitsCountdown drops by one, and
        // create_new_fruit records whether another fruit is still due. The grid cell gets a fresh
        // Tile, the object is destroyed rather than returned to the pool, and MoveZigZag is
        // started.
        if (this.fruitinmap != null && this.fruitinmap.GetComponent<TileControl>().MyXY.Y == 0)
        {
            this._levelmanager.FruitsCountdown--;
            if (this._levelmanager.FruitsCountdown > 0)
            {
                this.create_new_fruit = true;
            }
            else
            {
                this.create_new_fruit = false;
            }
            this.Grid[this.fruitinmap.GetComponent<TileControl>().MyXY.X, this.fruitinmap.GetComponent<TileControl>().MyXY.Y] = new Tile();
            UnityEngine.Object.Destroy(this.fruitinmap);
            base.StartCoroutine(this.MoveZigZag());
            this.destroyfruit = true;
        }
        else
        {
            // The level status is checked only on a pass where no fruit left the board.
            this._levelmanager.CheckLevelStatus();
        }
        // The no-move check is skipped when the level is done or a fruit was just removed.
        // destroyfruit is cleared right after, so it affects only this pass.
        if (!GridManager.LevelDone && !this.destroyfruit && this.CheckNoMatched4())
        {
            base.StartCoroutine(this.ShowNoPossible());
        }
        this.destroyfruit = false;
    }

    /// <summary>
    /// Handles the matched tile at checkingTiles[i]. Whatever special it already had is fired, its
    /// cleared cells are appended to tilesToDestroy, and the tile becomes a Horizontal special.
    /// tilesToDestroy must have an entry at index i, which is read for the effect colour. Cells are
    /// appended without removing duplicates. The tile is then lifted off the grid: its position and
    /// Tile go into posSpecialCreated and tileSpecialCreated at matching indexes, and the cell gets
    /// a fresh Tile().
    /// </summary>
    public void SpecialDiamondVertical(List<XY> checkingTiles, List<XY> tilesToDestroy, int i)
    {
        // An old Vertical special clears its whole column. This is the only branch here that does
        // not add checkingTiles.
        if (this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special == Special.Vertical)
        {
            this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Horizontal;
            this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._horizontal;
            GameObject effect = SimplePool.Spawn(this.Effect[0], this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.transform.position, Quaternion.identity);
            this.SetColorEffect(effect, this.Grid[tilesToDestroy[i].X, tilesToDestroy[i].Y].TileType, 1);
            for (int j = 0; j < this.GridHeight; j++)
            {
                tilesToDestroy.Add(new XY(checkingTiles[i].X, j));
            }
            if (!ButtonClick.offsound)
            {
                this.combo_thunder.Play();
            }
        }
        else
        {
            // An old Horizontal special stays Horizontal and clears its whole row. All of
            // checkingTiles is then added, and the first entry equal to checkingTiles[i] is
            // removed again.
            if (this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special == Special.Horizontal)
            {
                this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Horizontal;
                this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._horizontal;
                GameObject effect = SimplePool.Spawn(this.Effect[1], this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.transform.position, Quaternion.identity);
                this.SetColorEffect(effect, this.Grid[tilesToDestroy[i].X, tilesToDestroy[i].Y].TileType, 1);
                for (int j = 0; j < this.GridWidth; j++)
                {
                    tilesToDestroy.Add(new XY(j, checkingTiles[i].Y));
                }
                if (!ButtonClick.offsound)
                {
                    this.combo_thunder.Play();
                }
                tilesToDestroy.AddRange(checkingTiles);
                tilesToDestroy.Remove(checkingTiles[i]);
            }
            else
            {
                // An old Explosive special clears the 3×3 block around the tile, clipped to the
                // board. Example: a tile at (0, 0) adds only (0, 0), (0, 1), (1, 0) and (1, 1).
                if (this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special == Special.Explosive)
                {
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Horizontal;
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._horizontal;
                    SimplePool.Spawn(this.Effect[2], this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.transform.position, Quaternion.identity);
                    for (int j = checkingTiles[i].X - 1; j < checkingTiles[i].X + 2; j++)
                    {
                        for (int k = checkingTiles[i].Y - 1; k < checkingTiles[i].Y + 2; k++)
                        {
                            if (j >= 0 && j < this.GridWidth && k >= 0 && k < this.GridHeight)
                            {
                                tilesToDestroy.Add(new XY(j, k));
                            }
                        }
                    }
                    if (!ButtonClick.offsound)
                    {
                        this.combo_bom.Play();
                    }
                    tilesToDestroy.AddRange(checkingTiles);
                    tilesToDestroy.Remove(checkingTiles[i]);
                }
                else
                {
                    // A tile with no firing special only queues checkingTiles, itself included.
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Horizontal;
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._horizontal;
                    tilesToDestroy.AddRange(checkingTiles);
                }
            }
        }
        // This tail runs for every branch. The tile object stays referenced from
        // tileSpecialCreated while its grid cell is emptied.
        this.ShowAddScore2(this.addscore, checkingTiles[i].X, checkingTiles[i].Y);
        this.Grid[checkingTiles[i].X, checkingTiles[i].Y].pre_blow_up = false;
        this.posSpecialCreated.Add(new XY(checkingTiles[i].X, checkingTiles[i].Y));
        this.tileSpecialCreated.Add(this.Grid[checkingTiles[i].X, checkingTiles[i].Y]);
        this.Grid[checkingTiles[i].X, checkingTiles[i].Y] = new Tile();
    }

    /// <summary>
    /// Same flow as SpecialDiamondVertical, but the tile becomes a Vertical special and
    /// checkingTiles is never added in any branch. An old Vertical special fires only when
    /// pre_blow_up is set. The Horizontal and Explosive branches remove the first entry equal to
    /// checkingTiles[i] from tilesToDestroy. The score, bookkeeping and grid emptying at the end
    /// are shared.
    /// </summary>
    public void SpecialDiamondHorizontal(List<XY> checkingTiles, List<XY> tilesToDestroy, int i)
    {
        if (this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special == Special.Vertical)
        {
            // Without pre_blow_up, a Vertical tile keeps its special and queues nothing.
            if (this.Grid[checkingTiles[i].X, checkingTiles[i].Y].pre_blow_up)
            {
                this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Vertical;
                this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._vertical;
                GameObject effect = SimplePool.Spawn(this.Effect[0], this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.transform.position, Quaternion.identity);
                this.SetColorEffect(effect, this.Grid[tilesToDestroy[i].X, tilesToDestroy[i].Y].TileType, 1);
                for (int j = 0; j < this.GridHeight; j++)
                {
                    tilesToDestroy.Add(new XY(checkingTiles[i].X, j));
                }
                if (!ButtonClick.offsound)
                {
                    this.combo_thunder.Play();
                }
            }
        }
        else
        {
            // An old Horizontal special clears its row, and the tile becomes Vertical.
            if (this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special == Special.Horizontal)
            {
                this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Vertical;
                this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._vertical;
                GameObject effect = SimplePool.Spawn(this.Effect[1], this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.transform.position, Quaternion.identity);
                this.SetColorEffect(effect, this.Grid[tilesToDestroy[i].X, tilesToDestroy[i].Y].TileType, 1);
                for (int j = 0; j < this.GridWidth; j++)
                {
                    tilesToDestroy.Add(new XY(j, checkingTiles[i].Y));
                }
                if (!ButtonClick.offsound)
                {
                    this.combo_thunder.Play();
                }
                tilesToDestroy.Remove(checkingTiles[i]);
            }
            else
            {
                // An old Explosive special clears the board-clipped 3×3 block around the tile.
                if (this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special == Special.Explosive)
                {
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Vertical;
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._vertical;
                    SimplePool.Spawn(this.Effect[2], this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.transform.position, Quaternion.identity);
                    for (int j = checkingTiles[i].X - 1; j < checkingTiles[i].X + 2; j++)
                    {
                        for (int k = checkingTiles[i].Y - 1; k < checkingTiles[i].Y + 2; k++)
                        {
                            if (j >= 0 && j < this.GridWidth && k >= 0 && k < this.GridHeight)
                            {
                                tilesToDestroy.Add(new XY(j, k));
                            }
                        }
                    }
                    if (!ButtonClick.offsound)
                    {
                        this.combo_bom.Play();
                    }
                    tilesToDestroy.Remove(checkingTiles[i]);
                }
                else
                {
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Vertical;
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._vertical;
                }
            }
        }
        this.ShowAddScore2(this.addscore, checkingTiles[i].X, checkingTiles[i].Y);
        this.Grid[checkingTiles[i].X, checkingTiles[i].Y].pre_blow_up = false;
        this.posSpecialCreated.Add(new XY(checkingTiles[i].X, checkingTiles[i].Y));
        this.tileSpecialCreated.Add(this.Grid[checkingTiles[i].X, checkingTiles[i].Y]);
        this.Grid[checkingTiles[i].X, checkingTiles[i].Y] = new Tile();
    }

    /// <summary>
    /// Turns the matched tile into a Color special with TileType 10 after firing whatever special
    /// it had, using the same column, row and 3×3 rules as the other two methods. Only a plain tile
    /// adds checkingTiles. The score, bookkeeping and grid emptying at the end match the other two
    /// methods.
    /// </summary>
    public void SpecialDiamondColor(List<XY> checkingTiles, List<XY> tilesToDestroy, int i)
    {
        if (this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special == Special.Vertical)
        {
            this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Color;
            this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileType = 10;
            this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._color;
            GameObject effect = SimplePool.Spawn(this.Effect[0], this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.transform.position, Quaternion.identity);
            this.SetColorEffect(effect, this.Grid[tilesToDestroy[i].X, tilesToDestroy[i].Y].TileType, 1);
            for (int j = 0; j < this.GridHeight; j++)
            {
                tilesToDestroy.Add(new XY(checkingTiles[i].X, j));
            }
            if (!ButtonClick.offsound)
            {
                this.combo_thunder.Play();
            }
        }
        else
        {
            if (this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special == Special.Horizontal)
            {
                this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Color;
                this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileType = 10;
                this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._color;
                GameObject effect = SimplePool.Spawn(this.Effect[1], this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.transform.position, Quaternion.identity);
                this.SetColorEffect(effect, this.Grid[tilesToDestroy[i].X, tilesToDestroy[i].Y].TileType, 1);
                for (int j = 0; j < this.GridWidth; j++)
                {
                    tilesToDestroy.Add(new XY(j, checkingTiles[i].Y));
                }
                if (!ButtonClick.offsound)
                {
                    this.combo_thunder.Play();
                }
            }
            else
            {
                // Explosive: clears the board-clipped 3×3 block and plays the bomb sound instead
                // of the thunder sound.
                if (this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special == Special.Explosive)
                {
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Color;
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileType = 10;
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._color;
                    SimplePool.Spawn(this.Effect[2], this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.transform.position, Quaternion.identity);
                    for (int j = checkingTiles[i].X - 1; j < checkingTiles[i].X + 2; j++)
                    {
                        for (int k = checkingTiles[i].Y - 1; k < checkingTiles[i].Y + 2; k++)
                        {
                            if (j >= 0 && j < this.GridWidth && k >= 0 && k < this.GridHeight)
                            {
                                tilesToDestroy.Add(new XY(j, k));
                            }
                        }
                    }
                    if (!ButtonClick.offsound)
                    {
                        this.combo_bom.Play();
                    }
                }
                else
                {
                    // A plain tile is converted and queues checkingTiles, itself included; the
                    // Remove below then takes one entry for it back out.
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileType = 10;
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Color;
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._color;
                    tilesToDestroy.AddRange(checkingTiles);
                }
            }
        }
        // Runs after every branch, including after the AddRange above, and removes the first entry
        // equal to checkingTiles[i].
        tilesToDestroy.Remove(checkingTiles[i]);
        this.ShowAddScore2(this.addscore, checkingTiles[i].X, checkingTiles[i].Y);
        this.Grid[checkingTiles[i].X, checkingTiles[i].Y].pre_blow_up = false;
        this.posSpecialCreated.Add(new XY(checkingTiles[i].X, checkingTiles[i].Y));
        this.tileSpecialCreated.Add(this.Grid[checkingTiles[i].X, checkingTiles[i].Y]);
        this.Grid[checkingTiles[i].X, checkingTiles[i].Y] = new Tile();
    }
}
