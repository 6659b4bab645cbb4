/*
 * Models a cage covering a rectangular block of grid cells that breaks after a set number of hits.
 * Start picks the hit count from the selected level and shows the remaining hits with digit
 * sprites; one of the SetDataXY methods must then record the covered cells and the cells bordering
 * the block. Each assignment to Hit below the count shakes the cage and wakes the caged owls and
 * parrots. Reaching the count frees the covered cells in GridManager, releases every listed
 * animal, spawns a break effect and decrements LevelManager.AnimalCountdown.
 */
using System.Collections.Generic;
using UnityEngine;

public class CageBlock : MonoBehaviour
{
    Animator _animator;
    /// <summary>
    /// Hits needed to break the cage; Start overwrites any value set in the inspector.
    /// </summary>
    public int Rigid;
    /// <summary>
    /// Digit sprites indexed by value, so entries 0 to 9 must all be present.
    /// </summary>
    public Sprite[] number;
    int hit;
    public GridManager grimanager;
	public LevelManager levelmanager;
    public ParticleSystem ParticleBreak;
    public GameObject number1;
    public GameObject number2;
    public GameObject cage;
    public bool ishited;
    /// <summary>
    /// Cells the cage itself covers, filled by one SetDataXY variant; the break writes to exactly
    /// these cells.
    /// </summary>
    public List<GridManager.XY> ListmyXY = new List<GridManager.XY>();
    /// <summary>
    /// Cells that touch the block along an edge and lie inside the grid; diagonal corners are
    /// excluded. Neither list is ever cleared, so calling a setup method twice adds duplicates.
    /// </summary>
    public List<GridManager.XY> ListXYBreakCage = new List<GridManager.XY>();
    /// <summary>
    /// Animals assigned to this cage. Owls and parrots react to every hit, while squirrels and
    /// monkeys react only to the break.
    /// </summary>
    public List<GameObject> OwlGameobject = new List<GameObject>();
    public List<GameObject> ParrotGameobject = new List<GameObject>();
    public List<GameObject> SquirrelGameobject = new List<GameObject>();
    public List<GameObject> MonkeyGameobject = new List<GameObject>();
    void Start()
    {
        // Level 3 always uses 8 hits, level 5 a random 8 to 11, and any other level 7 to 19, since
        // integer Random.Range excludes its maximum.
        if (GridManager.LEVEL_SELECTED == 3)
        {
            Rigid = 8;
        }
        else if (GridManager.LEVEL_SELECTED == 5)
        {
            Rigid = Random.Range(8, 12);
        }
        else
        {
            Rigid = Random.Range(7, 20);
        }
        ishited = false;
        _animator = GetComponent<Animator>();
        // Shows the full count at start, while hit is still 0.
        SetNumber(Rigid);

    }
    /// <summary>
    /// Sets up a 2x2 cage whose smallest corner is (x, y). The scan covers the 4x4 square around
    /// it, skips the four outer corners and the four covered cells, and keeps the eight edge
    /// neighbours that fall inside the grid. Example: at (0, 0) only (2,0), (2,1), (0,2) and (1,2)
    /// remain, given a grid at least three cells wide and tall.
    /// </summary>
    public void SetDataXY(int x, int y)
    {
        ListmyXY.Add(new GridManager.XY(x, y));
        ListmyXY.Add(new GridManager.XY(x + 1, y));
        ListmyXY.Add(new GridManager.XY(x, y + 1));
        ListmyXY.Add(new GridManager.XY(x + 1, y + 1));
        for (int i = x - 1; i < x + 3; i++)
        {
            for (int j = y - 1; j < y + 3; j++)
            {
                // Skips the diagonal corners of the surrounding square.
                if (i == x - 1 && j == y - 1)
                {
                    continue;
                }
                if (i == x - 1 && j == y + 2)
                {
                    continue;
                }
                if (i == x + 2 && j == y - 1)
                {
                    continue;
                }
                if (i == x + 2 && j == y + 2)
                {
                    continue;
                }

                // Skips the cage's own cells.
                if (i == x && j == y)
                {
                    continue;
                }
                if (i == x + 1 && j == y)
                {
                    continue;
                }
                if (i == x && j == y + 1)
                {
                    continue;
                }
                if (i == x + 1 && j == y + 1)
                {
                    continue;
                }
                // Drops neighbours outside GridWidth by GridHeight, so cages on an edge get fewer
                // entries.
                if (i < 0 || i >= grimanager.GridWidth || j < 0 || j >= grimanager.GridHeight)
                {
                    continue;
                }
                else
                {
                    ListXYBreakCage.Add(new GridManager.XY(i, j));
                }
            }
        }
    }
    /// <summary>
    /// Same construction for a block three cells wide and two tall: a 5x4 scan minus four corners
    /// and six covered cells leaves up to ten neighbours.
    /// </summary>
    public void SetDataXY32(int x, int y)
    {
        ListmyXY.Add(new GridManager.XY(x, y));
        ListmyXY.Add(new GridManager.XY(x + 1, y));
        ListmyXY.Add(new GridManager.XY(x, y + 1));
        ListmyXY.Add(new GridManager.XY(x + 1, y + 1));
        ListmyXY.Add(new GridManager.XY(x + 2, y));
        ListmyXY.Add(new GridManager.XY(x + 2, y + 1));

        for (int i = x - 1; i < x + 4; i++)
        {
            for (int j = y - 1; j < y + 3; j++)
            {
                if (i == x - 1 && j == y - 1)
                {
                    continue;
                }
                if (i == x - 1 && j == y + 2)
                {
                    continue;
                }
                if (i == x + 3 && j == y - 1)
                {
                    continue;
                }
                if (i == x + 3 && j == y + 2)
                {
                    continue;
                }

                if (i == x && j == y)
                {
                    continue;
                }
                if (i == x + 1 && j == y)
                {
                    continue;
                }

                if (i == x && j == y + 1)
                {
                    continue;
                }
                if (i == x + 1 && j == y + 1)
                {
                    continue;
                }
                if (i == x + 2 && j == y)
                {
                    continue;
                }
                if (i == x + 2 && j == y + 1)
                {
                    continue;
                }
                if (i < 0 || i >= grimanager.GridWidth || j < 0 || j >= grimanager.GridHeight)
                {
                    continue;
                }
                else
                {
                    ListXYBreakCage.Add(new GridManager.XY(i, j));
                }
            }
        }
    }
    /// <summary>
    /// Two cells wide and three tall: a 4x5 scan minus four corners and six covered cells leaves up
    /// to ten neighbours.
    /// </summary>
    public void SetDataXY23(int x, int y)
    {
        ListmyXY.Add(new GridManager.XY(x, y));
        ListmyXY.Add(new GridManager.XY(x + 1, y));
        ListmyXY.Add(new GridManager.XY(x, y + 1));
        ListmyXY.Add(new GridManager.XY(x + 1, y + 1));
        ListmyXY.Add(new GridManager.XY(x, y + 2));
        ListmyXY.Add(new GridManager.XY(x + 1, y + 2));

        for (int i = x - 1; i < x + 3; i++)
        {
            for (int j = y - 1; j < y + 4; j++)
            {
                if (i == x - 1 && j == y - 1)
                {
                    continue;
                }
                if (i == x - 1 && j == y + 3)
                {
                    continue;
                }
                if (i == x + 2 && j == y - 1)
                {
                    continue;
                }
                if (i == x + 2 && j == y + 3)
                {
                    continue;
                }

                if (i == x && j == y)
                {
                    continue;
                }
                if (i == x + 1 && j == y)
                {
                    continue;
                }
                if (i == x && j == y + 1)
                {
                    continue;
                }
                if (i == x + 1 && j == y + 1)
                {
                    continue;
                }
                if (i == x && j == y + 2)
                {
                    continue;
                }
                if (i == x + 1 && j == y + 2)
                {
                    continue;
                }
                if (i < 0 || i >= grimanager.GridWidth || j < 0 || j >= grimanager.GridHeight)
                {
                    continue;
                }
                else
                {
                    ListXYBreakCage.Add(new GridManager.XY(i, j));
                }
            }
        }
    }
    /// <summary>
    /// Three by three: a 5x5 scan minus four corners and nine covered cells leaves up to twelve
    /// neighbours.
    /// </summary>
    public void SetDataXY33(int x, int y)
    {
        ListmyXY.Add(new GridManager.XY(x, y));
        ListmyXY.Add(new GridManager.XY(x + 1, y));
        ListmyXY.Add(new GridManager.XY(x, y + 1));
        ListmyXY.Add(new GridManager.XY(x + 1, y + 1));
        ListmyXY.Add(new GridManager.XY(x, y + 2));
        ListmyXY.Add(new GridManager.XY(x + 1, y + 2));
        ListmyXY.Add(new GridManager.XY(x + 2, y));
        ListmyXY.Add(new GridManager.XY(x + 2, y + 1));
        ListmyXY.Add(new GridManager.XY(x + 2, y + 2));
        for (int i = x - 1; i < x + 4; i++)
        {
            for (int j = y - 1; j < y + 4; j++)
            {
                if (i == x - 1 && j == y - 1)
                {
                    continue;
                }
                if (i == x - 1 && j == y + 3)
                {
                    continue;
                }
                if (i == x + 3 && j == y - 1)
                {
                    continue;
                }
                if (i == x + 3 && j == y + 3)
                {
                    continue;
                }

                if (i == x && j == y)
                {
                    continue;
                }
                if (i == x + 1 && j == y)
                {
                    continue;
                }
                if (i == x && j == y + 1)
                {
                    continue;
                }
                if (i == x + 1 && j == y + 1)
                {
                    continue;
                }

                if (i == x && j == y + 2)
                {
                    continue;
                }
                if (i == x + 1 && j == y + 2)
                {
                    continue;
                }
                if (i == x + 2 && j == y)
                {
                    continue;
                }
                if (i == x + 2 && j == y + 1)
                {
                    continue;
                }
                if (i == x + 2 && j == y + 2)
                {
                    continue;
                }

                if (i < 0 || i >= grimanager.GridWidth || j < 0 || j >= grimanager.GridHeight)
                {
                    continue;
                }
                else
                {
                    ListXYBreakCage.Add(new GridManager.XY(i, j));
                }
            }
        }
    }
    /// <summary>
    /// Assigning the hit total drives all cage behaviour, and the getter only returns it. A value
    /// below Rigid is a non-breaking hit, exactly Rigid breaks the cage, and any value above Rigid
    /// does nothing.
    /// </summary>
    public int Hit
    {
        get
        {
            return hit;
        }
        set
        {
            hit = value;
            // A non-breaking hit shows the remaining count, Rigid minus hit; for example, Rigid 12
            // with hit 3 shows 9.
            if (hit < Rigid)
            {
                // Restarts the quake animation from its first frame on layer 0, so each of several
                // quick hits replays it.
                _animator.Play("quake", 0, 0f);
                // animal call
                if (OwlGameobject.Count > 0)
                {
                    for (int i = 0; i < OwlGameobject.Count; i++)
                    {
                        StartCoroutine(OwlGameobject[i].GetComponent<OwlAnimation>().CageWake());
                    }
                }
                if (ParrotGameobject.Count > 0)
                {
                    for (int i = 0; i < ParrotGameobject.Count; i++)
                    {
                        StartCoroutine(ParrotGameobject[i].GetComponent<ParrotAnimation>().CageWake());
                    }
                }
                //end
                SetNumber(Rigid - hit);
            }
            else if (hit == Rigid)
            {
                // Each covered cell is marked 1 in MapLevel and given a fresh Tile. This relies on
                // ListmyXY having been filled by a SetDataXY call first.
                for (int i = 0; i < ListmyXY.Count; i++)
                {
                    grimanager.MapLevel[ListmyXY[i].X, ListmyXY[i].Y] = 1;
                    grimanager.Grid[ListmyXY[i].X, ListmyXY[i].Y] = new GridManager.Tile();
                }
                //animal call
                if (OwlGameobject.Count > 0)
                {
                    for (int i = 0; i < OwlGameobject.Count; i++)
                    {
                        OwlGameobject[i].GetComponent<OwlAnimation>().OwlFlying();
                    }
                }
                if (ParrotGameobject.Count > 0)
                {
                    for (int i = 0; i < ParrotGameobject.Count; i++)
                    {
                        ParrotGameobject[i].GetComponent<ParrotAnimation>().ParrotFlying();
                    }
                }
                if (SquirrelGameobject.Count > 0)
                {
                    for (int i = 0; i < SquirrelGameobject.Count; i++)
                    {
                        SquirrelGameobject[i].GetComponent<SquirrelAnimation>().SquirrelEscape();
                    }
                }
                if (MonkeyGameobject.Count > 0)
                {
                    for (int i = 0; i < MonkeyGameobject.Count; i++)
                    {
                        MonkeyGameobject[i].GetComponent<MonkeyAnimation>().MonkeyEscape();
                    }
                }
                //end
                Instantiate(ParticleBreak, transform.position, Quaternion.identity);
                // The cage graphic is hidden rather than destroyed, so this component and its
                // lists stay alive.
                cage.SetActive(false);
				// Counts down the animals still to free, once for each time the hit total is set
				// to exactly Rigid.
				levelmanager.AnimalCountdown--;
            }
        }
    }
    /// <summary>
    /// Shows a value with up to two digit sprites: tens in number1 and units in number2. Example:
    /// 17 gives number[1] and number[7]; 7 hides number1 and shows number[7].
    /// </summary>
    private void SetNumber(int valuenumber)
    {
        if (valuenumber >= 10)
        {
            number1.SetActive(true);
            number1.GetComponent<SpriteRenderer>().sprite = number[valuenumber / 10];
            number2.SetActive(true);
            // The units digit is value minus tens times ten, the same as value modulo 10.
            number2.GetComponent<SpriteRenderer>().sprite = number[valuenumber - (valuenumber / 10) * 10];
        }
        else if (Rigid - hit < 10)
        {
            number2.SetActive(true);
            number1.SetActive(false);
            number2.GetComponent<SpriteRenderer>().sprite = number[valuenumber];
        }
    }


}
