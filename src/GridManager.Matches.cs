using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class GridManager : MonoBehaviour
{
    public List<XY> SuggestMatched()
    {
        List<XY> list = new List<XY>();
        for (int k = 0; k < this.GridWidth; k++)
        {
            for (int l = 0; l < this.GridHeight; l++)
            {
                if (this.MapLevel[k, l] == 1 && this.Grid[k, l].TileType >= 0)
                {
                    int tileType2 = this.Grid[k, l].TileType;
                    if (this.CheckForTileType2(k + 1, l, tileType2) && this.CheckForTileType2(k + 2, l - 1, tileType2))
                    {
                        bool flag = this.Grid[k + 2, l].TileType >= 0;
                        if (flag)
                        {
                            list.Add(new XY(k, l));
                            list.Add(new XY(k + 1, l));
                            list.Add(new XY(k + 2, l - 1));
                            return list;
                        }
                    }
                    if (this.CheckForTileType2(k + 1, l, tileType2) && this.CheckForTileType2(k + 2, l + 1, tileType2))
                    {
                        bool flag = this.Grid[k + 2, l].TileType >= 0;
                        if (flag)
                        {
                            list.Add(new XY(k, l));
                            list.Add(new XY(k + 1, l));
                            list.Add(new XY(k + 2, l + 1));
                            return list;
                        }
                    }
                    if (this.CheckForTileType2(k + 2, l, tileType2) && this.CheckForTileType2(k + 1, l + 1, tileType2))
                    {
                        bool flag = this.Grid[k + 1, l].TileType >= 0;
                        if (flag)
                        {
                            list.Add(new XY(k, l));
                            list.Add(new XY(k + 2, l));
                            list.Add(new XY(k + 1, l + 1));
                            return list;
                        }
                    }
                    if (this.CheckForTileType2(k + 2, l, tileType2) && this.CheckForTileType2(k + 1, l - 1, tileType2))
                    {
                        bool flag = this.Grid[k + 1, l].TileType >= 0;
                        if (flag)
                        {
                            list.Add(new XY(k, l));
                            list.Add(new XY(k + 2, l));
                            list.Add(new XY(k + 1, l - 1));
                            return list;
                        }
                    }
                    if (this.CheckForTileType2(k + 1, l - 1, tileType2) && this.CheckForTileType2(k + 2, l - 1, tileType2))
                    {
                        bool flag = this.Grid[k, l - 1].TileType >= 0;
                        if (flag)
                        {
                            list.Add(new XY(k, l));
                            list.Add(new XY(k + 1, l - 1));
                            list.Add(new XY(k + 2, l - 1));
                            return list;
                        }
                    }
                    if (this.CheckForTileType2(k + 1, l + 1, tileType2) && this.CheckForTileType2(k + 2, l + 1, tileType2))
                    {
                        bool flag = this.Grid[k, l + 1].TileType >= 0;
                        if (flag)
                        {
                            list.Add(new XY(k, l));
                            list.Add(new XY(k + 1, l + 1));
                            list.Add(new XY(k + 2, l + 1));
                            return list;
                        }
                    }
                    if (this.CheckForTileType2(k + 2, l, tileType2) && this.CheckForTileType2(k + 3, l, tileType2))
                    {
                        bool flag = this.Grid[k + 1, l].TileType >= 0;
                        if (flag)
                        {
                            list.Add(new XY(k, l));
                            list.Add(new XY(k + 2, l));
                            list.Add(new XY(k + 3, l));
                            return list;
                        }
                    }
                    if (this.CheckForTileType2(k + 1, l, tileType2) && this.CheckForTileType2(k + 3, l, tileType2))
                    {
                        bool flag = this.Grid[k + 2, l].TileType >= 0;
                        if (flag)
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
        for (int i = 0; i < this.GridHeight; i++)
        {
            for (int j = 0; j < this.GridWidth; j++)
            {
                if (this.MapLevel[j, i] == 1 && this.Grid[j, i].TileType >= 0)
                {
                    int tileType = this.Grid[j, i].TileType;
                    if (this.CheckForTileType2(j, i + 1, tileType) && this.CheckForTileType2(j - 1, i + 2, tileType))
                    {
                        bool flag = this.Grid[j, i + 2].TileType >= 0;
                        if (flag)
                        {
                            list.Add(new XY(j, i));
                            list.Add(new XY(j, i + 1));
                            list.Add(new XY(j - 1, i + 2));
                            return list;
                        }
                    }
                    if (this.CheckForTileType2(j, i + 1, tileType) && this.CheckForTileType2(j + 1, i + 2, tileType))
                    {
                        bool flag = this.Grid[j, i + 2].TileType >= 0;
                        if (flag)
                        {
                            list.Add(new XY(j, i));
                            list.Add(new XY(j, i + 1));
                            list.Add(new XY(j + 1, i + 2));
                            return list;
                        }
                    }
                    if (this.CheckForTileType2(j, i + 2, tileType) && this.CheckForTileType2(j + 1, i + 1, tileType))
                    {
                        bool flag = this.Grid[j, i + 1].TileType >= 0;
                        if (flag)
                        {
                            list.Add(new XY(j, i));
                            list.Add(new XY(j, i + 2));
                            list.Add(new XY(j + 1, i + 1));
                            return list;
                        }
                    }
                    if (this.CheckForTileType2(j, i + 2, tileType) && this.CheckForTileType2(j - 1, i + 1, tileType))
                    {
                        bool flag = this.Grid[j, i + 1].TileType >= 0;
                        if (flag)
                        {
                            list.Add(new XY(j, i));
                            list.Add(new XY(j, i + 2));
                            list.Add(new XY(j - 1, i + 1));
                            return list;
                        }
                    }
                    if (this.CheckForTileType2(j - 1, i + 1, tileType) && this.CheckForTileType2(j - 1, i + 2, tileType))
                    {
                        bool flag = this.Grid[j - 1, i].TileType >= 0;
                        if (flag)
                        {
                            list.Add(new XY(j, i));
                            list.Add(new XY(j - 1, i + 1));
                            list.Add(new XY(j - 1, i + 2));
                            return list;
                        }
                    }
                    if (this.CheckForTileType2(j + 1, i + 1, tileType) && this.CheckForTileType2(j + 1, i + 2, tileType))
                    {
                        bool flag = this.Grid[j + 1, i].TileType >= 0;
                        if (flag)
                        {
                            list.Add(new XY(j, i));
                            list.Add(new XY(j + 1, i + 1));
                            list.Add(new XY(j + 1, i + 2));
                            return list;
                        }
                    }
                    if (this.CheckForTileType2(j, i + 2, tileType) && this.CheckForTileType2(j, i + 3, tileType))
                    {
                        bool flag = this.Grid[j, i + 1].TileType >= 0;
                        if (flag)
                        {
                            list.Add(new XY(j, i));
                            list.Add(new XY(j, i + 2));
                            list.Add(new XY(j, i + 3));
                            return list;
                        }
                    }
                    if (this.CheckForTileType2(j, i + 1, tileType) && this.CheckForTileType2(j, i + 3, tileType))
                    {
                        bool flag = this.Grid[j, i + 2].TileType >= 0;
                        if (flag)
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
        return null;
    }

    public bool CheckCreateMatched()
    {
        List<XY> list = new List<XY>();
        List<XY> list2 = new List<XY>();
        for (int i = 0; i < this.GridWidth; i++)
        {
            int num = -1;
            int num2 = -1;
            bool flag = list.Count >= 3;
            if (flag)
            {
                list2.AddRange(list);
            }
            list.Clear();
            for (int j = 0; j < this.GridHeight; j++)
            {
                bool flag2 = this.MapJewelBlock[i, j] >= 0;
                if (flag2)
                {
                    num = this.MapJewelBlock[i, j];
                }
                else
                {
                    num = this.Grid[i, j].TileType;
                }
                bool flag3 = num != num2 || (this.MapLevel[i, j] != 1 && this.JewelBlockObject[i, j] == null) || num == -1;
                if (flag3)
                {
                    bool flag4 = list.Count >= 3;
                    if (flag4)
                    {
                        list2.AddRange(list);
                    }
                    list.Clear();
                }
                list.Add(new XY(i, j));
                num2 = num;
                bool flag5 = j == this.GridHeight - 1 && i == this.GridWidth - 1 && list.Count >= 3;
                if (flag5)
                {
                    list2.AddRange(list);
                }
            }
        }
        list.Clear();
        for (int k = 0; k < this.GridHeight; k++)
        {
            int num3 = -1;
            int num4 = -1;
            bool flag6 = list.Count >= 3;
            if (flag6)
            {
                for (int l = 0; l < list.Count; l++)
                {
                    bool flag7 = !list2.Contains(list[l]);
                    if (flag7)
                    {
                        list2.Add(list[l]);
                    }
                }
            }
            list.Clear();
            for (int m = 0; m < this.GridWidth; m++)
            {
                bool flag8 = this.MapJewelBlock[m, k] >= 0;
                if (flag8)
                {
                    num3 = this.MapJewelBlock[m, k];
                }
                else
                {
                    num3 = this.Grid[m, k].TileType;
                }
                bool flag9 = num3 != num4 || (this.MapLevel[m, k] != 1 && this.JewelBlockObject[m, k] == null) || num3 == -1;
                if (flag9)
                {
                    bool flag10 = list.Count >= 3;
                    if (flag10)
                    {
                        for (int n = 0; n < list.Count; n++)
                        {
                            bool flag11 = !list2.Contains(list[n]);
                            if (flag11)
                            {
                                list2.Add(list[n]);
                            }
                        }
                    }
                    list.Clear();
                }
                list.Add(new XY(m, k));
                num4 = num3;
                bool flag12 = k == this.GridHeight - 1 && m == this.GridWidth - 1 && list.Count >= 3;
                if (flag12)
                {
                    for (int num5 = 0; num5 < list.Count; num5++)
                    {
                        bool flag13 = !list2.Contains(list[num5]);
                        if (flag13)
                        {
                            list2.Add(list[num5]);
                        }
                    }
                }
            }
        }
        bool flag14 = list2.Count != 0;
        bool result;
        if (flag14)
        {
            list.Clear();
            list2.Clear();
            result = true;
        }
        else
        {
            list.Clear();
            list2.Clear();
            result = false;
        }
        return result;
    }

    private bool CheckForTileType(int x, int y, int tileType)
    {
        bool flag = x >= 0 && x < this.GridWidth && y >= 0 && y < this.GridHeight;
        bool result;
        if (flag)
        {
            bool flag2 = this.JewelBlockObject[x, y] != null;
            if (flag2)
            {
                result = (this.MapJewelBlock[x, y] == tileType);
                return result;
            }
            bool flag3 = this.MapLevel[x, y] == 0;
            if (flag3)
            {
                result = false;
                return result;
            }
            result = (this.Grid[x, y].TileType == tileType);
        }
        else
        {
            result = false;
        }
        return result;
    }

    private bool CheckForTileType2(int x, int y, int tileType)
    {
        bool flag = x >= 0 && x < this.GridWidth && y >= 0 && y < this.GridHeight;
        bool result;
        if (flag)
        {
            bool flag2 = this.MapLevel[x, y] == 0;
            if (flag2)
            {
                result = false;
                return result;
            }
            result = (this.Grid[x, y].TileType == tileType);
        }
        else
        {
            result = false;
        }
        return result;
    }

    private IEnumerator GravityCheck()
    {
        for (int i = 0; i < this.GridWidth; i++)
        {
            base.StartCoroutine(this.GravityCheck1column(i));
        }
        yield return 0;
        yield break;
    }

    private IEnumerator GravityCheck1column(int index)
    {
        int missingTileCount = 0;
        for (int y = 0; y < this.GridHeight; y++)
        {
            bool flag = this.Grid[index, y].TileType == -1;
            if (flag)
            {
                missingTileCount++;
            }
            else
            {
                bool flag2 = missingTileCount >= 1;
                if (flag2)
                {
                    this.Grid[index, y].TileControl.MoveBack(new XY(index, y - missingTileCount));
                    this.Grid[index, y - missingTileCount] = this.Grid[index, y];
                    this.Grid[index, y] = new Tile();
                    yield return new WaitForSeconds(0.04f);
                }
            }
        }
        base.StartCoroutine(this.ReplaceTile1Column(index));
        yield return 0;
        yield break;
    }

    private IEnumerator ReplaceTiles()
    {
        for (int i = 0; i < this.GridWidth; i++)
        {
            base.StartCoroutine(this.ReplaceTile1Column(i));
        }
        yield return 0;
        yield break;
    }

    private IEnumerator ReplaceTile1Column(int index)
    {
        int missingTileCount = 0;
        for (int i = 0; i < this.GridHeight; i++)
        {
            bool flag = this.Grid[index, i].TileType == -1;
            if (flag)
            {
                missingTileCount++;
            }
        }
        for (int i = 0; i < missingTileCount; i++)
        {
            int tileY = this.GridHeight - missingTileCount + i;
            int randomTileType = UnityEngine.Random.Range(0, this.TilePrefabs.Length);
            bool flag = tileY - 1 >= 0;
            if (flag)
            {
                while (randomTileType == this.Grid[index, tileY - 1].TileType)
                {
                    randomTileType = UnityEngine.Random.Range(0, this.TilePrefabs.Length);
                }
            }
            GameObject temp = SimplePool.Spawn(this.TilePrefabs[randomTileType], new Vector2((float)index - GridManager.Fixcenter_x, (float)this.GridHeight + (float)i - GridManager.Fixcenter_y), Quaternion.identity);
            temp.transform.SetParent(this.map);
            TileControl tileControl = temp.GetComponent<TileControl>();
            tileControl.GridManager = this;
            this.Grid[index, tileY] = new Tile(randomTileType, temp, tileControl, Special.None, false);
            temp.name = index + "/" + tileY;
            yield return new WaitForSeconds(0.04f);
        }
        yield return 0;
        yield break;
    }

    public void ReportTileMovement()
    {
        this.movingTiles++;
    }

    public void ReportTileStopped()
    {
        this.movingTiles--;
        bool flag = this.movingTiles == 0 && !this.alltilenomove;
        if (flag)
        {
            this.CheckAfterMoveDone();
        }
    }

    private void CheckAfterMoveDone()
    {
        if (this.ClearLines(this.FindLines(), null, null)) return;
        bool flag = this.pos_special_x != -1 && this.Grid[this.pos_special_x, this.pos_special_y].TileType >= 0 && this.Grid[this.pos_special_x, this.pos_special_y].TileType <= 6 && this.Grid[this.pos_special_x, this.pos_special_y].special == Special.None;
        if (flag)
        {
            this.Grid[this.pos_special_x, this.pos_special_y].special = this.specialType;
            this.Grid[this.pos_special_x, this.pos_special_y].TileControl.SetSpriteSpecial(this.specialType);
            this.Grid[this.pos_special_x, this.pos_special_y].pre_blow_up = true;
        }
        this.particlecreatespecial.SetActive(false);
        this.pos_special_x = -1;
        GameManager.is_move_down = false;
        bool flag2 = this.fruitinmap != null && this.fruitinmap.GetComponent<TileControl>().MyXY.Y == 0;
        if (flag2)
        {
            this._levelmanager.FruitsCountdown--;
            bool flag3 = this._levelmanager.FruitsCountdown > 0;
            if (flag3)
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
            this._levelmanager.CheckLevelStatus();
        }
        bool flag4 = !GridManager.LevelDone && !this.destroyfruit && this.CheckNoMatched4();
        if (flag4)
        {
            base.StartCoroutine(this.ShowNoPossible());
        }
        this.destroyfruit = false;
    }

    public void SpecialDiamondVertical(List<XY> checkingTiles, List<XY> tilesToDestroy, int i)
    {
        bool flag = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special == Special.Vertical;
        if (flag)
        {
            this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Horizontal;
            this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._horizontal;
            GameObject temp = SimplePool.Spawn(this.Effect[0], this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.transform.position, Quaternion.identity);
            this.SetColorEffect(temp, this.Grid[tilesToDestroy[i].X, tilesToDestroy[i].Y].TileType, 1);
            for (int j = 0; j < this.GridHeight; j++)
            {
                tilesToDestroy.Add(new XY(checkingTiles[i].X, j));
            }
            bool flag2 = !ButtonClick.offsound;
            if (flag2)
            {
                this.combo_thunder.Play();
            }
        }
        else
        {
            bool flag3 = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special == Special.Horizontal;
            if (flag3)
            {
                this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Horizontal;
                this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._horizontal;
                GameObject temp2 = SimplePool.Spawn(this.Effect[1], this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.transform.position, Quaternion.identity);
                this.SetColorEffect(temp2, this.Grid[tilesToDestroy[i].X, tilesToDestroy[i].Y].TileType, 1);
                for (int j = 0; j < this.GridWidth; j++)
                {
                    tilesToDestroy.Add(new XY(j, checkingTiles[i].Y));
                }
                bool flag4 = !ButtonClick.offsound;
                if (flag4)
                {
                    this.combo_thunder.Play();
                }
                tilesToDestroy.AddRange(checkingTiles);
                tilesToDestroy.Remove(checkingTiles[i]);
            }
            else
            {
                bool flag5 = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special == Special.Explosive;
                if (flag5)
                {
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Horizontal;
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._horizontal;
                    GameObject temp3 = SimplePool.Spawn(this.Effect[2], this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.transform.position, Quaternion.identity);
                    for (int j = checkingTiles[i].X - 1; j < checkingTiles[i].X + 2; j++)
                    {
                        for (int k = checkingTiles[i].Y - 1; k < checkingTiles[i].Y + 2; k++)
                        {
                            bool flag6 = j >= 0 && j < this.GridWidth && k >= 0 && k < this.GridHeight;
                            if (flag6)
                            {
                                tilesToDestroy.Add(new XY(j, k));
                            }
                        }
                    }
                    bool flag7 = !ButtonClick.offsound;
                    if (flag7)
                    {
                        this.combo_bom.Play();
                    }
                    tilesToDestroy.AddRange(checkingTiles);
                    tilesToDestroy.Remove(checkingTiles[i]);
                }
                else
                {
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Horizontal;
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._horizontal;
                    tilesToDestroy.AddRange(checkingTiles);
                }
            }
        }
        this.ShowAddScore2(this.addscore, checkingTiles[i].X, checkingTiles[i].Y);
        this.Grid[checkingTiles[i].X, checkingTiles[i].Y].pre_blow_up = false;
        this.posSpecialCreated.Add(new XY(checkingTiles[i].X, checkingTiles[i].Y));
        this.tileSpecialCreated.Add(this.Grid[checkingTiles[i].X, checkingTiles[i].Y]);
        this.Grid[checkingTiles[i].X, checkingTiles[i].Y] = new Tile();
    }

    public void SpecialDiamondHorizontal(List<XY> checkingTiles, List<XY> tilesToDestroy, int i)
    {
        bool flag = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special == Special.Vertical;
        if (flag)
        {
            bool pre_blow_up = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].pre_blow_up;
            if (pre_blow_up)
            {
                this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Vertical;
                this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._vertical;
                GameObject temp = SimplePool.Spawn(this.Effect[0], this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.transform.position, Quaternion.identity);
                this.SetColorEffect(temp, this.Grid[tilesToDestroy[i].X, tilesToDestroy[i].Y].TileType, 1);
                for (int j = 0; j < this.GridHeight; j++)
                {
                    tilesToDestroy.Add(new XY(checkingTiles[i].X, j));
                }
                bool flag2 = !ButtonClick.offsound;
                if (flag2)
                {
                    this.combo_thunder.Play();
                }
            }
        }
        else
        {
            bool flag3 = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special == Special.Horizontal;
            if (flag3)
            {
                this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Vertical;
                this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._vertical;
                GameObject temp2 = SimplePool.Spawn(this.Effect[1], this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.transform.position, Quaternion.identity);
                this.SetColorEffect(temp2, this.Grid[tilesToDestroy[i].X, tilesToDestroy[i].Y].TileType, 1);
                for (int j = 0; j < this.GridWidth; j++)
                {
                    tilesToDestroy.Add(new XY(j, checkingTiles[i].Y));
                }
                bool flag4 = !ButtonClick.offsound;
                if (flag4)
                {
                    this.combo_thunder.Play();
                }
                tilesToDestroy.Remove(checkingTiles[i]);
            }
            else
            {
                bool flag5 = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special == Special.Explosive;
                if (flag5)
                {
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Vertical;
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._vertical;
                    GameObject temp2 = SimplePool.Spawn(this.Effect[2], this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.transform.position, Quaternion.identity);
                    for (int j = checkingTiles[i].X - 1; j < checkingTiles[i].X + 2; j++)
                    {
                        for (int k = checkingTiles[i].Y - 1; k < checkingTiles[i].Y + 2; k++)
                        {
                            bool flag6 = j >= 0 && j < this.GridWidth && k >= 0 && k < this.GridHeight;
                            if (flag6)
                            {
                                tilesToDestroy.Add(new XY(j, k));
                            }
                        }
                    }
                    bool flag7 = !ButtonClick.offsound;
                    if (flag7)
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

    public void SpecialDiamondColor(List<XY> checkingTiles, List<XY> tilesToDestroy, int i)
    {
        bool flag = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special == Special.Vertical;
        if (flag)
        {
            this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Color;
            this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileType = 10;
            this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._color;
            GameObject temp = SimplePool.Spawn(this.Effect[0], this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.transform.position, Quaternion.identity);
            this.SetColorEffect(temp, this.Grid[tilesToDestroy[i].X, tilesToDestroy[i].Y].TileType, 1);
            for (int j = 0; j < this.GridHeight; j++)
            {
                tilesToDestroy.Add(new XY(checkingTiles[i].X, j));
            }
            bool flag2 = !ButtonClick.offsound;
            if (flag2)
            {
                this.combo_thunder.Play();
            }
        }
        else
        {
            bool flag3 = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special == Special.Horizontal;
            if (flag3)
            {
                this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Color;
                this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileType = 10;
                this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._color;
                GameObject temp2 = SimplePool.Spawn(this.Effect[1], this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.transform.position, Quaternion.identity);
                this.SetColorEffect(temp2, this.Grid[tilesToDestroy[i].X, tilesToDestroy[i].Y].TileType, 1);
                for (int j = 0; j < this.GridWidth; j++)
                {
                    tilesToDestroy.Add(new XY(j, checkingTiles[i].Y));
                }
                bool flag4 = !ButtonClick.offsound;
                if (flag4)
                {
                    this.combo_thunder.Play();
                }
            }
            else
            {
                bool flag5 = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special == Special.Explosive;
                if (flag5)
                {
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Color;
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileType = 10;
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._color;
                    GameObject temp2 = SimplePool.Spawn(this.Effect[2], this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.transform.position, Quaternion.identity);
                    for (int j = checkingTiles[i].X - 1; j < checkingTiles[i].X + 2; j++)
                    {
                        for (int k = checkingTiles[i].Y - 1; k < checkingTiles[i].Y + 2; k++)
                        {
                            bool flag6 = j >= 0 && j < this.GridWidth && k >= 0 && k < this.GridHeight;
                            if (flag6)
                            {
                                tilesToDestroy.Add(new XY(j, k));
                            }
                        }
                    }
                    bool flag7 = !ButtonClick.offsound;
                    if (flag7)
                    {
                        this.combo_bom.Play();
                    }
                }
                else
                {
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileType = 10;
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].special = Special.Color;
                    this.Grid[checkingTiles[i].X, checkingTiles[i].Y].GO.GetComponentInChildren<SpriteRenderer>().sprite = this.Grid[checkingTiles[i].X, checkingTiles[i].Y].TileControl._color;
                    tilesToDestroy.AddRange(checkingTiles);
                }
            }
        }
        tilesToDestroy.Remove(checkingTiles[i]);
        this.ShowAddScore2(this.addscore, checkingTiles[i].X, checkingTiles[i].Y);
        this.Grid[checkingTiles[i].X, checkingTiles[i].Y].pre_blow_up = false;
        this.posSpecialCreated.Add(new XY(checkingTiles[i].X, checkingTiles[i].Y));
        this.tileSpecialCreated.Add(this.Grid[checkingTiles[i].X, checkingTiles[i].Y]);
        this.Grid[checkingTiles[i].X, checkingTiles[i].Y] = new Tile();
    }
}
