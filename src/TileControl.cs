/*
 * Drives one grid tile's look and motion: it swaps the child sprite for special kinds, tints it,
 * toggles a surround object, and runs coroutine animations for spawning, pulsing and moving.
 * Moving2 and MoveZigZag call GridManager.ReportTileMovement before travelling and
 * ReportTileStopped after arriving, while MovingBack only sets GameManager.is_move_down.
 * MoveZigZag walks the roadposition path, which callers fill before StartMoveZigZag, and clears it
 * when done. OnEnable and OnDisable reset sprite, scale, tint and path, so a re-enabled tile
 * starts from defaults.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class TileControl : MonoBehaviour
{

    public GridManager GridManager;
    /// <summary>
    /// Updated only when Moving2 or MovingBack reaches its target cell, not while the tile is
    /// travelling.
    /// </summary>
    public GridManager.XY MyXY;
    /// <summary>
    /// Waypoints for MoveZigZag in world space. An entry with x above 99 is a delay marker, and an
    /// entry with z below -90 is a pause of timemove seconds; any other entry is a real position to
    /// move to.
    /// </summary>
    public List<Vector3> roadposition = new List<Vector3>();

    public Sprite _horizontal;
    public Sprite _vertical;
    public Sprite _explosive;
    public Sprite _color;
    public Sprite _nomal;
    public Sprite _surround;
    public Sprite _CrossRight;
    public Sprite _CrossLeft;
    public Sprite _CrossLR;
    public Sprite _HorVer;
    public Sprite _LeftRightHorVer;


    /// <summary>
    /// Length of a pause step in MoveZigZag; it starts at 0.2 and IncreaseSpeed rewrites it as 1 /
    /// currentSpeed.
    /// </summary>
    private float timemove;
    /// <summary>
    /// World y at or above which a tile stays hidden; ShowJewel waits until the tile falls below
    /// it.
    /// </summary>
    private float cantren;
    private Animator _animator;

    private float speedcross = 5.5f * Mathf.Sqrt(2);

    /// <summary>
    /// Reset to minSpeed at each zigzag start and ramped per frame; maxSpeed bounds only
    /// IncreaseSpeed, while MoveZigZag caps its ramp at 12.
    /// </summary>
    private float currentSpeed;
    private float minSpeed = 2.4f;
    private float maxSpeed = 6.5f;
    private float canhai;

    /// <summary>
    /// True while MoveZigZag walks its path; IncreaseSpeed keeps ramping only while it is set.
    /// </summary>
    private bool objectismoving;
    /// <summary>
    /// Set when the path's only real waypoint is at index 0, so that a one-step move still plays
    /// the bounce.
    /// </summary>
    private bool isbound;


    private float boundscalex = 1.05f;
    private float boundscaley = 0.82f;
    public Transform child;
    SpriteRenderer ChildSpriterenderer;
    public GameObject Surroundgameobject;

    /// <summary>
    /// Unity runs OnEnable before the first Start, so on first activation these values override the
    /// ones OnEnable just set; cantren is only recomputed here when createormix is true.
    /// </summary>
    void Start ()
    {
        canhai = Mathf.Sqrt(2);
        currentSpeed = minSpeed;
        timemove = 0.2f;
        if (GridManager.createormix)
        {
            cantren = GridManager.GridHeight - GridManager.Fixcenter_y;
        }
        ChildSpriterenderer = GetComponentInChildren<SpriteRenderer>();
    }

    public void SetGrayColor()
    {
        ChildSpriterenderer.color = Color.gray;
    }
    public void SetWhiteColor()
    {
        ChildSpriterenderer.color = Color.white;
    }

    public void SetSpriteSurround()
    {
        if (Surroundgameobject != null)
        {
            Surroundgameobject.SetActive(true);
        }
    }
    public void SetSpriteNomal()
    {
        if (Surroundgameobject != null)
        {
            Surroundgameobject.SetActive(false);
        }
    }

    /// <summary>
    /// Any value not listed, including a normal tile, leaves the current sprite unchanged; _nomal
    /// is restored only by OnEnable.
    /// </summary>
    public void SetSpriteSpecial(GridManager.Special _special)
    {
        if(_special == GridManager.Special.Horizontal)
        {
             ChildSpriterenderer.sprite = _horizontal;
        }
        else if(_special == GridManager.Special.Vertical)
        {
            ChildSpriterenderer.sprite = _vertical;
        }
        else if (_special == GridManager.Special.Explosive)
        {
            ChildSpriterenderer.sprite = _explosive;
        }
        else if (_special == GridManager.Special.CrossLeft)
        {
            ChildSpriterenderer.sprite = _CrossLeft;
        }
        else if(_special == GridManager.Special.CrossRight)
        {
            ChildSpriterenderer.sprite = _CrossRight;
        }
        else if (_special == GridManager.Special.HorVer)
        {
            ChildSpriterenderer.sprite = _HorVer;
        }
        else if (_special == GridManager.Special.CrossLR)
        {
            ChildSpriterenderer.sprite = _CrossLR;
        }
        else if(_special == GridManager.Special.LeftRightHorVer)
        {
            ChildSpriterenderer.sprite = _LeftRightHorVer;
        }
    }

    public void StartScaleAnimate()
    {
        StartCoroutine(ScaleAnimate());
    }

    /// <summary>
    /// Grows by 0.03 per frame from scale 1, setting 1.00, 1.03 … about 1.18 before the next value
    /// passes 1.2, then shrinks back the same way and snaps to exactly 1. The z scale stays 1
    /// because the step has no z part.
    /// </summary>
    IEnumerator ScaleAnimate()
    {
        bool scale = true;
        Vector3 currentScale = new Vector3(1, 1, 1);
        Vector3 deltaScale = new Vector3(.03f, .03f, 0);
        while (scale)
        {
            if (currentScale.x < 1.2f)
            {
                transform.localScale = currentScale;
                currentScale = currentScale + deltaScale;
            }
            else
            {
                scale = false;
            }
            yield return null;
        }
        scale = true;
        currentScale = transform.localScale;
        while (scale)
        {
            if (currentScale.x > 1)
            {
                transform.localScale = currentScale;
                currentScale = currentScale - deltaScale;
            }
            else
            {
                scale = false;
            }
            yield return null;
        }
        transform.localScale = new Vector3(1, 1, 1);
        yield return null;
    }

    /// <summary>
    /// Unlike Start, this recomputes cantren every time, then shows the plain sprite with no
    /// surround and makes the renderer visible again.
    /// </summary>
    void OnEnable()
    {
        ChildSpriterenderer = GetComponentInChildren<SpriteRenderer>();
        cantren = GridManager.gridHeight - GridManager.Fixcenter_y;
        currentSpeed = minSpeed;
        ChildSpriterenderer.sprite = _nomal;
        if (Surroundgameobject != null)
        {
            Surroundgameobject.SetActive(false);
        }
        
        GetComponentInChildren<Renderer>().enabled = true;
        if (GridManager.createormix)
        {
           
           
            StartCoroutine(CreateFruitAnimation());
        }
    }

    /// <summary>
    /// Starts from zero scale and adds 0.06 per frame, so about 17 frames (0, 0.06 … 0.96) pass
    /// before x reaches 1 and the scale snaps to 1.
    /// </summary>
    IEnumerator CreateFruitAnimation()
    {
        bool scale = true;
        Vector3 currentScale = new Vector3(0, 0, 1);
        transform.localScale = new Vector3(0, 0, 1);
        Vector3 deltaScale = new Vector3(0.06f, 0.06f, 0);
        while (scale)
        {
            if (currentScale.x < 1)
            {
                transform.localScale = currentScale;
                currentScale = currentScale + deltaScale;
            }
            else
            {
                scale = false;
            }
            yield return null;
        }
        transform.localScale = new Vector3(1, 1, 1);
        yield return null;
    }


    /// <summary>
    /// Undoes any gray tint, pulse or spawn scaling and drops a leftover path so the next
    /// activation begins clean.
    /// </summary>
    void OnDisable()
    {
        GetComponentInChildren<SpriteRenderer>().color = Color.white;
        child.localScale = new Vector3(1, 1, 1);
        transform.localScale = new Vector3(1, 1, 1);
        roadposition.Clear();
    }

    /// <summary>
    /// Raises speed by five units per second while moving; at speed 5, for example, a pause step
    /// lasts 1 / 5 = 0.2 s.
    /// </summary>
    IEnumerator IncreaseSpeed()
    {
        currentSpeed = minSpeed;
        while (objectismoving && currentSpeed < maxSpeed)
        {
            currentSpeed += Time.smoothDeltaTime * 5;
            timemove = 1 / currentSpeed;

            yield return null;
        }
        yield return null;
    }
    /// <summary>
    /// Polls once per frame rather than computing a fall time, so it keeps up with any speed
    /// changes.
    /// </summary>
    IEnumerator ShowJewel()
    {
        while (transform.position.y >= cantren)
        {
            
            yield return null;
        }
        GetComponentInChildren<Renderer>().enabled = true;
        yield return null;
    }
    public void MoveBack(GridManager.XY xy)
    {
        StartCoroutine(MovingBack(xy));
    }

    public void StartMoveZigZag()
    {
        StartCoroutine(MoveZigZag());
    }

    /// <summary>
    /// Converts the cell to world space by subtracting the grid's centre offsets and moves there at
    /// 6 units per second, snapping once within 0.05 so the tile lands exactly on the cell.
    /// </summary>
    IEnumerator MovingBack(GridManager.XY xy)
    {
        Vector3 destination = new Vector3(xy.X - GridManager.Fixcenter_x, xy.Y - GridManager.Fixcenter_y, 0);
        bool moving = true;

        GameManager.is_move_down = true;
        while (moving)
        {
            transform.position = Vector3.MoveTowards(transform.position, destination, 6f * Time.deltaTime);
            if (Vector2.Distance(transform.position, destination) <= 0.05f)
            {
                transform.position = destination;
                moving = false;
            }
            yield return null;
        }

        GameManager.is_move_down = false;
        MyXY = xy;
        yield return null;
    }

    public void Move2(GridManager.XY xy)
    {
        StartCoroutine(Moving2(xy));
    }

    /// <summary>
    /// Same travel as MovingBack, but it brackets the move with movement reports to GridManager and
    /// leaves GameManager.is_move_down set to true.
    /// </summary>
    IEnumerator Moving2(GridManager.XY xy)
    {
        GridManager.ReportTileMovement();

        Vector3 destination = new Vector3(xy.X - GridManager.Fixcenter_x, xy.Y - GridManager.Fixcenter_y, 0);
        bool moving = true;
        GameManager.is_move_down = true;
        while (moving)
        {
            transform.position = Vector3.MoveTowards(transform.position, destination, 6f * Time.deltaTime);
            if (Vector2.Distance(transform.position, destination) <= 0.05f)
            {
                transform.position = destination;
                moving = false;
            }
            yield return null;
        }

        MyXY = xy;
        GridManager.ReportTileStopped();
        yield return null;
    }
    void setdefaultstate()
    {
        _animator.SetBool("create", false);
        _animator.SetBool("suggest", false);
        _animator.enabled = false;
    }

    /// <summary>
    /// Whether the renderer is shown at once or later depends on cantren, so tiles starting at or
    /// above that line appear only after falling below it.
    /// </summary>
    IEnumerator MoveZigZag()
    {
        isbound = false;
        currentSpeed = minSpeed;
        objectismoving = true;
        GridManager.ReportTileMovement();
        if (transform.position.y >= cantren)
        {
            StartCoroutine(ShowJewel());
        }
        else
        {
            GetComponentInChildren<Renderer>().enabled = true;
        }
        // end becomes the last index whose z is at least -90, so trailing pause entries are never
        // walked; if every entry is a pause, end stays 0.
        int index = 0;
        int end = 0;
        for (int i = roadposition.Count - 1; i >= 0; i--)
        {
            if (roadposition[i].z < -90)
            {
                continue;
            }
            else
            {
                end = i;
                break;
            }
        }

        Vector3 destination = new Vector3();
        if (roadposition.Count > 0)
        {
            while (index <= end)
            {
                GameManager.is_move_down = true;
                // A delay marker's offset above 100 scales the wait: x = 102 waits 0.1 × (1 + 2) =
                // 0.3 s.
                if (roadposition[index].x > 99)
                {
                    int delay = Mathf.RoundToInt(roadposition[index].x - 100);
                    yield return new WaitForSeconds(0.1f *(1+ delay));
                    ++index;
                }
                else if (roadposition[index].z < -90)
                {
                    yield return new WaitForSeconds(timemove);
                    ++index;
                }
                else if (roadposition[index].x != transform.position.x)
                {

                    destination = roadposition[index];
                    bool moving = true;
                    // Speed keeps climbing 0.19 per frame across steps up to 12. The arrival test
                    // compares only y, so a step that does not go down ends on its first frame and
                    // snaps to the waypoint.
                    while (moving)
                    {
                        if (currentSpeed < 12f)
                        {
                            currentSpeed += 0.19f;
                        }
                        transform.position = Vector3.MoveTowards(transform.position, destination, currentSpeed * 1.3f * Time.deltaTime);
                        if (transform.position.y - destination.y < 0.01f)
                        {
                            moving = false;
                            transform.position = destination;
                        }
                        yield return null;
                    }
                    ++index;
                   
                }
                else
                {
                    destination = roadposition[index];
                    bool moving = true;
                    while (moving)
                    {
                        if (currentSpeed < 12f)
                        {
                            currentSpeed += 0.19f;
                        }
                        transform.position = Vector3.MoveTowards(transform.position, destination, currentSpeed * Time.deltaTime);
                        if (transform.position.y - destination.y < 0.01f)
                        {
                            moving = false;
                            transform.position = destination;
                        }
                        yield return null;
                    }
                    ++index;
                    
                }
            }
        }
        objectismoving = false;

        // When end is 0, the z test separates a single real waypoint at index 0, which gets the
        // bounce, from a path made only of pauses.
        if (end == 0 && roadposition.Count > 0)
        {
            if (roadposition[0].z >= -90)
            {
                isbound = true;
            }
        }

        // The bounce rises 0.014 per frame toward 0.11 above the last waypoint, taking about 8
        // frames, then falls back at the same rate and snaps onto the waypoint.
        if (end > 0 || isbound == true)
        {
            bool boundup = true;
            bool bounddown = false;
            float destinationbound = destination.y + 0.11f;
            while (boundup)
            {
               
                transform.position += new Vector3(0, 0.014f, 0);
                if (destinationbound - transform.position.y < 0.01f)
                {
                    boundup = false;
                    bounddown = true;
                }
                yield return null;
            }
            while (bounddown)
            {
                transform.position -= new Vector3(0, 0.014f, 0);
                if (transform.position.y - destination.y < 0.01f)
                {
                    bounddown = false;
                }
                yield return null;
            }
            transform.position = destination;
        }

        // The path is emptied before the stop is reported, so it is already clear by the time
        // GridManager handles the report.
        roadposition.Clear();
        GridManager.ReportTileStopped();
        yield return null;
    }
}
