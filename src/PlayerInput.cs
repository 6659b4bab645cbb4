/*
 * Turns mouse clicks on a match-three board into tile selection, neighbour swaps and paid
 * single-tile boosts. Update acts on a click only while the board is idle: nothing is moving down,
 * the shop is closed, the level has not ended and time runs at scale 1. An armed boost button
 * sends the click to SelectTileToBoost; otherwise the first click goes to SelectTile and the
 * second to AttemptMove. AttemptMove sorts the two tiles' specials into a combo case and stores
 * the result in public static flags and coordinates. It then has GridManager switch the two cells.
 * After 10 idle seconds a suggested match is animated, and any click that hits a tile hides it
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Start reads GridManager with GetComponent, so this component must sit on the same GameObject as
/// the GridManager.
/// </summary>
public class PlayerInput : MonoBehaviour
{

    public GameObject horizontal_button;
    public GameObject vertical_button;
    public GameObject bom_button;
    public GameObject color_button;
    public GameObject hammer_button;
    /// <summary>
    /// 0 means no boost is armed; 1 to 5 arm horizontal, vertical, bomb, colour and hammer.
    /// SelectTileToBoost sets it back to 0 after every board click.
    /// </summary>
    private int boost_select;
    private GridManager gridManager;
    /// <summary>
    /// Layers the tile raycasts test against; colliders on other layers are never returned as hits.
    /// </summary>
    public LayerMask Tiles;
    /// <summary>
    /// The tile picked by the first click, tinted grey. While it is null, the next click selects a
    /// tile instead of trying a swap.
    /// </summary>
    private GameObject activeTile;
    private GameObject lastactiveTile;
    /// <summary>
    /// Set to true once a swap has been handed to GridManager, and set back to false when the
    /// second click lands on a tile that is not a neighbour.
    /// </summary>
    public static bool checkswap;
    public static bool checkswap_match;
    private GridManager.XY temp_activexy;
    private GridManager.XY temp_hitxy;
    private TileControl temp_activecontrol;
    private TileControl temp_hitcontrol;
    public static GridManager.XY selected_xy;
    public static GridManager.XY hit_xy;
    /// <summary>
    /// In colour combos, switch_color1 always holds the colour-special cell and switch_color2 its
    /// partner, whichever of the two the player clicked first.
    /// </summary>
    public static GridManager.XY switch_color1;
    public static GridManager.XY switch_color2;
    public static GridManager.XY switch_special;
    /// <summary>
    /// The is_switch flags record which combo the last swap formed. AttemptMove sets at most one of
    /// them per swap and clears all of them when a second click does not make a swap.
    /// </summary>
    public static bool is_selected;
    public static bool is_switchcolor;
    public static bool is_switchVH;
    public static bool is_switchVH_E;
    public static bool is_switchcolor_VH;
    public static bool is_switchcolor_E;
    public static bool is_switchcolor_color;
    public static bool is_switchE_E;
    private bool hold;

    public AudioSource click_sound;
    /// <summary>
    /// Stops Update from calling SuggestMatched again while a hint is already on screen.
    /// </summary>
    private bool showsuggest;
    private List<GridManager.XY> listtilesuggest;
    /// <summary>
    /// The tile types of the first-clicked and second-clicked tile, saved for the V/H + V/H and V/H
    /// + explosive combos.
    /// </summary>
    public static int selectedtype1;
    public static int selectedtype2;
    public GameObject gamemanager2object;
    private GameManager2 _gamemanager2;
    public GameObject particlebreak;
    public GameObject HammerAnimation;
    /// <summary>
    /// Seconds left in the idle countdown before a hint appears. HideSuggest resets it to 10.
    /// </summary>
    private float timetosuggest = 10f;

    void Start()
    {
        gridManager = GetComponent<GridManager>();
        listtilesuggest = new List<GridManager.XY>();
        // Static fields keep their values across scene loads, so the shared flags are reset here.
        // Update ignores clicks while is_move_down is true, so input stays blocked until other
        // code clears it.
        GameManager.is_move_down = true;
        GameManager.isadding = false;
        LevelManager.endlevel = false;
        // Update only accepts clicks at time scale 1, so this also undoes any pause left over from
        // earlier.
        Time.timeScale = 1;

        // ClickBoostEvent and SelectTileToBoost read _gamemanager2 without a check, so boosts need
        // this object assigned.
        if (gamemanager2object != null)
        {
            _gamemanager2 = gamemanager2object.GetComponent<GameManager2>();
        }
    }

    /// <summary>
    /// Plays the hammer boost on one cell. Setting is_move_down blocks board clicks in Update, and
    /// this coroutine does not clear the flag again.
    /// </summary>
    IEnumerator HammerHit(int  x,int y)
    {
        GameManager.is_move_down = true;
        is_selected = false;
        HammerAnimation.SetActive(true);
        // Converts grid coordinates to world space by subtracting the centring offsets, which is
        // the inverse of the mapping in SelectTileToBoost.
        HammerAnimation.transform.position = new Vector3(x- GridManager.Fixcenter_x,y- GridManager.Fixcenter_y);
        // The 0.2 s wait lets the animation reach the board before the cell is destroyed. The 0.6
        // s wait keeps it visible before it is hidden.
        yield return new WaitForSeconds(0.2f);
        gridManager.HammerHitDestroy(x, y);
        yield return new WaitForSeconds(0.6f);
        HammerAnimation.SetActive(false);
        yield return null;
    }

    /// <summary>
    /// Called by the boost buttons with an item from 1 to 5. A boost is only armed here; its count
    /// is reduced when it is actually applied to a tile.
    /// </summary>
    public void ClickBoostEvent(int item)
    {
        // && binds tighter than ||, so each item is tested against its own counter. If the chosen
        // boost has run out, the shop opens and isadding is set, which makes Update ignore board
        // clicks.
        if (item == 1 && _gamemanager2.BoostHorizontal == 0 || item == 2 && _gamemanager2.BoostVertical == 0 || item == 3 && _gamemanager2.BoostBom == 0 || item == 4 && _gamemanager2.BoostColor == 0|| item == 5 && _gamemanager2.Hammer == 0)
        {
            GameManager.isadding = true;
            _gamemanager2.ShopItem.SetActive(true);
            _gamemanager2.blackitem.SetActive(true);
        }
        if (item == 1 && _gamemanager2.BoostHorizontal > 0)
        {
            // Drops any half-finished swap selection, so the next board click is treated as a
            // boost target and not as a swap partner.
            if(activeTile!=null)
            {
                activeTile.GetComponentInChildren<SpriteRenderer>().color = Color.white;
                activeTile = null;
            }
            boost_select = 1;
            // Only the armed boost's button plays its animation. Pressing the same button again
            // simply arms it again.
            horizontal_button.GetComponent<Animator>().SetBool("play",true);
            vertical_button.GetComponent<Animator>().SetBool("play", false);
            bom_button.GetComponent<Animator>().SetBool("play", false); 
            color_button.GetComponent<Animator>().SetBool("play", false);
            hammer_button.GetComponent<Animator>().SetBool("play", false);
        }
        else
        if (item == 2 && _gamemanager2.BoostVertical > 0)
        {
            if (activeTile != null)
            {
                activeTile.GetComponentInChildren<SpriteRenderer>().color = Color.white;
                activeTile = null;
            }
            boost_select = 2;
            horizontal_button.GetComponent<Animator>().SetBool("play", false);
            vertical_button.GetComponent<Animator>().SetBool("play", true);
            bom_button.GetComponent<Animator>().SetBool("play", false);
            color_button.GetComponent<Animator>().SetBool("play", false);
            hammer_button.GetComponent<Animator>().SetBool("play", false);
        }
        else
        if (item == 3 && _gamemanager2.BoostBom > 0)
        {
            if (activeTile != null)
            {
                activeTile.GetComponentInChildren<SpriteRenderer>().color = Color.white;
                activeTile = null;
            }
            boost_select = 3;
            horizontal_button.GetComponent<Animator>().SetBool("play", false);
            vertical_button.GetComponent<Animator>().SetBool("play", false);
            bom_button.GetComponent<Animator>().SetBool("play", true);
            color_button.GetComponent<Animator>().SetBool("play", false);
            hammer_button.GetComponent<Animator>().SetBool("play", false);
        }
        else
        if (item == 4 && _gamemanager2.BoostColor > 0)
        {
            if (activeTile != null)
            {
                activeTile.GetComponentInChildren<SpriteRenderer>().color = Color.white;
                activeTile = null;
            }
            boost_select = 4;
            horizontal_button.GetComponent<Animator>().SetBool("play", false);
            vertical_button.GetComponent<Animator>().SetBool("play", false);
            bom_button.GetComponent<Animator>().SetBool("play", false);
            color_button.GetComponent<Animator>().SetBool("play", true);
            hammer_button.GetComponent<Animator>().SetBool("play", false);
        }
        else
        if (item == 5 && _gamemanager2.Hammer > 0)
        {
            if (activeTile != null)
            {
                activeTile.GetComponentInChildren<SpriteRenderer>().color = Color.white;
                activeTile = null;
            }
            boost_select = 5;
            horizontal_button.GetComponent<Animator>().SetBool("play", false);
            vertical_button.GetComponent<Animator>().SetBool("play", false);
            bom_button.GetComponent<Animator>().SetBool("play", false);
            color_button.GetComponent<Animator>().SetBool("play", false);
            hammer_button.GetComponent<Animator>().SetBool("play", true);
        }
    }


    /// <summary>
    /// Applies the armed boost to the clicked cell. Whether or not anything was applied, it then
    /// disarms the boost and clears any selection.
    /// </summary>
    void SelectTileToBoost()
    {

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // 2D ray test from the camera through the cursor, up to distance 50, against the Tiles
        // layers only.
        RaycastHit2D hit = Physics2D.GetRayIntersection(ray, 50, Tiles);
        if (boost_select == 5)
        {
            int x = 0, y = 0;
            // The hammer targets cells by arithmetic, not by raycast. Adding 0.5 and flooring
            // picks the nearest cell centre. For example, with Fixcenter_x at 3.5 and a click at
            // world x 0.2, x = floor(0.2 + 3.5 + 0.5) = 4, and cell 4 is centred at 4 - 3.5 = 0.5.
            x = Mathf.FloorToInt((Camera.main.ScreenToWorldPoint(Input.mousePosition).x + GridManager.Fixcenter_x + 0.5f));
            y = Mathf.FloorToInt((Camera.main.ScreenToWorldPoint(Input.mousePosition).y + GridManager.Fixcenter_y + 0.5f));
            if (x >= 0 && x < gridManager.GridWidth && y >= 0 && y < gridManager.GridHeight)
            {
                // A cell with MapLevel 1 and TileType -1 is skipped without using a hammer.
                if (gridManager.MapLevel[x, y] == 1 && gridManager.Grid[x, y].TileType == -1)
                { }
                else
                {
                    // The hammer count is reduced before the coroutine starts.
                    _gamemanager2.Hammer--;
                    StartCoroutine(HammerHit(x, y));
                }
            }
        }
        // On the hammer path the switch below has no case 5, so a tile hit only hides the hint
        // before everything is reset.
        if (hit)
        {

            if (listtilesuggest != null)
            {
                HideSuggest(listtilesuggest);
            }
            TileControl tile2 = hit.collider.gameObject.GetComponent<TileControl>();
            // Only tile types 0 to 5 take a boost. A click on any other type still disarms the
            // boost, without reducing its count.
            if (gridManager.Grid[tile2.MyXY.X, tile2.MyXY.Y].TileType >= 0 && gridManager.Grid[tile2.MyXY.X, tile2.MyXY.Y].TileType <= 5)
                switch (boost_select)
                {
                    case 1:
                        // A tile that already has this special is left alone and no charge is
                        // taken. Otherwise the grid entry gets the special and pre_blow_up, the
                        // sprite is swapped directly and a particle is spawned at the cell centre.
                        if (gridManager.Grid[tile2.MyXY.X, tile2.MyXY.Y].special != GridManager.Special.Horizontal)
                        {
                            gridManager.Grid[tile2.MyXY.X, tile2.MyXY.Y].special = GridManager.Special.Horizontal;
                            gridManager.Grid[tile2.MyXY.X, tile2.MyXY.Y].pre_blow_up = true;
                            hit.collider.gameObject.GetComponentInChildren<SpriteRenderer>().sprite = tile2._horizontal;
                            SimplePool.Spawn(particlebreak, new Vector3(tile2.MyXY.X - GridManager.Fixcenter_x, tile2.MyXY.Y - GridManager.Fixcenter_y), Quaternion.identity);
                            _gamemanager2.BoostHorizontal--;
                        }
                        break;
                    case 2:
                        if (gridManager.Grid[tile2.MyXY.X, tile2.MyXY.Y].special != GridManager.Special.Vertical)
                        {
                            gridManager.Grid[tile2.MyXY.X, tile2.MyXY.Y].special = GridManager.Special.Vertical;
                            gridManager.Grid[tile2.MyXY.X, tile2.MyXY.Y].pre_blow_up = true;
                            hit.collider.gameObject.GetComponentInChildren<SpriteRenderer>().sprite = tile2._vertical;
                            SimplePool.Spawn(particlebreak, new Vector3(tile2.MyXY.X - GridManager.Fixcenter_x, tile2.MyXY.Y - GridManager.Fixcenter_y), Quaternion.identity);
                            _gamemanager2.BoostVertical--;
                        }
                        break;
                    case 3:
                        if (gridManager.Grid[tile2.MyXY.X, tile2.MyXY.Y].special != GridManager.Special.CrossLR)
                        {
                            gridManager.Grid[tile2.MyXY.X, tile2.MyXY.Y].special = GridManager.Special.CrossLR;
                            gridManager.Grid[tile2.MyXY.X, tile2.MyXY.Y].pre_blow_up = true;
                            hit.collider.gameObject.GetComponentInChildren<SpriteRenderer>().sprite = tile2._CrossLR;
                            SimplePool.Spawn(particlebreak, new Vector3(tile2.MyXY.X - GridManager.Fixcenter_x, tile2.MyXY.Y - GridManager.Fixcenter_y), Quaternion.identity);
                            _gamemanager2.BoostBom--;
                        }
                        break;
                    case 4:
                        if (gridManager.Grid[tile2.MyXY.X, tile2.MyXY.Y].special != GridManager.Special.LeftRightHorVer)
                        {
                            gridManager.Grid[tile2.MyXY.X, tile2.MyXY.Y].special = GridManager.Special.LeftRightHorVer;
                            gridManager.Grid[tile2.MyXY.X, tile2.MyXY.Y].pre_blow_up = true;
                            hit.collider.gameObject.GetComponentInChildren<SpriteRenderer>().sprite = tile2._LeftRightHorVer;
                            SimplePool.Spawn(particlebreak, new Vector3(tile2.MyXY.X - GridManager.Fixcenter_x, tile2.MyXY.Y - GridManager.Fixcenter_y), Quaternion.identity);
                            _gamemanager2.BoostColor--;
                        }
                        break;
                }
            if (!ButtonClick.offsound)
            {
            }
        }
        // Runs for every boost click, including clicks that miss the board. A miss therefore
        // cancels the armed boost without spending it.
        boost_select = 0;
        horizontal_button.GetComponent<Animator>().SetBool("play", false);
        vertical_button.GetComponent<Animator>().SetBool("play", false);
        bom_button.GetComponent<Animator>().SetBool("play", false);
        color_button.GetComponent<Animator>().SetBool("play", false);
        hammer_button.GetComponent<Animator>().SetBool("play", false);
        if (activeTile != null)
        {
            activeTile.GetComponentInChildren<SpriteRenderer>().color = Color.white;
            activeTile = null;
        }
    }
    void Update()
    {
        // The boost check comes first, so an armed boost takes the click ahead of normal
        // selection.
        if (Input.GetMouseButtonDown(0)
             && boost_select > 0
             && Time.timeScale == 1
             && !GameManager.is_move_down && !GameManager.isadding && !LevelManager.endlevel)
        {
            SelectTileToBoost();
        }
        else if (Input.GetMouseButtonDown(0) && Time.timeScale == 1 && !GameManager.is_move_down && !GameManager.isadding && !LevelManager.endlevel)
        {
            if (activeTile == null)
            {
                SelectTile();
            }
            else
            {
                AttemptMove();
            }
        }
        else if (activeTile == null && !showsuggest && !GameManager.is_move_down && (timetosuggest -= Time.deltaTime) <= 0 && (listtilesuggest = gridManager.SuggestMatched()) != null)
        {
            ShowSuggest(listtilesuggest);
            showsuggest = true;
        }
    }

    /// <summary>
    /// Switches on the "suggest" animator bool for every tile in the hint.
    /// </summary>
    void ShowSuggest(List<GridManager.XY> listxy)
    {
        foreach (GridManager.XY xy in listxy)
        {
            gridManager.Grid[xy.X, xy.Y].GO.GetComponent<Animator>().SetBool("suggest", true);
        }
    }

    /// <summary>
    /// Whatever list is passed in, this always clears the listtilesuggest field and restarts the
    /// 10-second countdown, so Update can look for a new hint.
    /// </summary>
    void HideSuggest(List<GridManager.XY> listxy)
    {
        foreach (GridManager.XY xy in listxy)
        {
            gridManager.Grid[xy.X, xy.Y].GO.GetComponent<Animator>().SetBool("suggest", false);
        }
        listtilesuggest.Clear();
        timetosuggest = 10;
        showsuggest = false;
    }


    /// <summary>
    /// First click of a swap. A hit marks the tile as selected. A miss changes nothing.
    /// </summary>
    void SelectTile()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit2D hit = Physics2D.GetRayIntersection(ray, 50, Tiles);
        if (hit)
        {
            if (listtilesuggest != null)
            {
                HideSuggest(listtilesuggest);
            }
            GameManager.startcountdown = true;
            activeTile = hit.collider.gameObject;
            // The grey tint marks the selection. Every path that clears activeTile sets the tint
            // back to white.
            activeTile.GetComponentInChildren<SpriteRenderer>().color = Color.gray;
            is_selected = true;
            // Clears the colour-swap flag left by the previous swap, so the new selection does not
            // inherit it.
            is_switchcolor = false;
            selected_xy = new GridManager.XY(activeTile.GetComponent<TileControl>().MyXY.X, activeTile.GetComponent<TileControl>().MyXY.Y);
            if (!ButtonClick.offsound)
            {

            }
        }
    }
    void HoldMove(Vector3 mouseposition)
    {
        if (mouseposition.x <= activeTile.transform.position.x)
        {
            if (Mathf.Abs(mouseposition.y - activeTile.transform.position.y) < 0.5f)
            {
            }
        }
    }
    /// <summary>
    /// Second click. A neighbour becomes a swap. Any other tile, including the selected tile
    /// itself, becomes the new selection. A miss keeps the current selection.
    /// </summary>
    void AttemptMove()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit2D hit = Physics2D.GetRayIntersection(ray, 50, Tiles);
        if (hit)
        {
            // Cells are 1 unit apart, so orthogonal neighbours are at 1.0 and pass. Diagonals are
            // at about 1.414, just over 1.41, so they fail. The lower bound of 0.5 rejects
            // clicking the selected tile again.
            if (Vector2.Distance(activeTile.transform.position, hit.collider.gameObject.transform.position) <= 1.41f && Vector2.Distance(activeTile.transform.position, hit.collider.gameObject.transform.position) > 0.5f)
            {

                TileControl tileold = activeTile.GetComponent<TileControl>();
                TileControl tilenew = hit.collider.gameObject.GetComponent<TileControl>();
                // The combo cases are tested in order and the first match wins. Colour + plain
                // tile needs the partner's TileType to differ from 50.
                if (gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].special == GridManager.Special.Color && gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].special == GridManager.Special.None && gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].TileType != 50)
                {
                    is_switchcolor = true;
                    switch_color1 = new GridManager.XY(tileold.MyXY.X, tileold.MyXY.Y);
                    switch_color2 = new GridManager.XY(tilenew.MyXY.X, tilenew.MyXY.Y);
                }
                else
                if (gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].special == GridManager.Special.Color && gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].special == GridManager.Special.None && gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].TileType != 50)
                {
                    is_switchcolor = true;
                    switch_color2 = new GridManager.XY(tileold.MyXY.X, tileold.MyXY.Y);
                    switch_color1 = new GridManager.XY(tilenew.MyXY.X, tilenew.MyXY.Y);
                }
                else
                if ((gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].special == GridManager.Special.Vertical || gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].special == GridManager.Special.Horizontal) && (gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].special == GridManager.Special.Vertical || gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].special == GridManager.Special.Horizontal))
                {
                    switch_special = new GridManager.XY(tilenew.MyXY.X, tilenew.MyXY.Y);
                    gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].special = GridManager.Special.None;
                    gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].special = GridManager.Special.None;
                    is_switchVH = true;
                    selectedtype1 = gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].TileType;
                    selectedtype2 = gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].TileType;
                }
                else
                if (((gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].special == GridManager.Special.Vertical || gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].special == GridManager.Special.Horizontal) && gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].special == GridManager.Special.Explosive) || ((gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].special == GridManager.Special.Vertical || gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].special == GridManager.Special.Horizontal) && gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].special == GridManager.Special.Explosive))
                {
                    switch_special = new GridManager.XY(tilenew.MyXY.X, tilenew.MyXY.Y);
                    gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].special = GridManager.Special.None;
                    gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].special = GridManager.Special.None;
                    is_switchVH_E = true;
                    selectedtype1 = gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].TileType;
                    selectedtype2 = gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].TileType;
                }
                else
                if ((gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].special == GridManager.Special.Vertical || gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].special == GridManager.Special.Horizontal) && gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].special == GridManager.Special.Color)
                {
                    switch_special = new GridManager.XY(tilenew.MyXY.X, tilenew.MyXY.Y);
                    gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].special = GridManager.Special.None;
                    gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].special = GridManager.Special.None;
                    gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].TileType = gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].TileType;
                    gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].TileControl._horizontal = gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].TileControl._horizontal;
                    gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].TileControl._vertical = gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].TileControl._vertical;
                    is_switchcolor_VH = true;
                }
                else
                if ((gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].special == GridManager.Special.Vertical || gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].special == GridManager.Special.Horizontal) && gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].special == GridManager.Special.Color)
                {
                    switch_special = new GridManager.XY(tilenew.MyXY.X, tilenew.MyXY.Y);
                    gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].special = GridManager.Special.None;
                    gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].special = GridManager.Special.None;
                    gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].TileType = gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].TileType;
                    gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].TileControl._vertical = gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].TileControl._vertical;
                    gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].TileControl._horizontal = gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].TileControl._horizontal;
                    is_switchcolor_VH = true;
                }
                else
                if (gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].special == GridManager.Special.Color && gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].special == GridManager.Special.Color)
                {
                    is_switchcolor_color = true;
                }
                else
                if (gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].special == GridManager.Special.Color && gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].special == GridManager.Special.Explosive)
                {
                    is_switchcolor_E = true;
                    switch_color1 = new GridManager.XY(tileold.MyXY.X, tileold.MyXY.Y);
                    switch_color2 = new GridManager.XY(tilenew.MyXY.X, tilenew.MyXY.Y);
                    gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].special = GridManager.Special.None;
                    gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].special = GridManager.Special.None;
                    gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].TileType = gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].TileType;
                    gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].TileControl._explosive = gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].TileControl._explosive;
                }
                else
                if (gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].special == GridManager.Special.Explosive && gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].special == GridManager.Special.Color)
                {
                    is_switchcolor_E = true;
                    switch_color2 = new GridManager.XY(tileold.MyXY.X, tileold.MyXY.Y);
                    switch_color1 = new GridManager.XY(tilenew.MyXY.X, tilenew.MyXY.Y);
                    gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].special = GridManager.Special.None;
                    gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].special = GridManager.Special.None;
                    gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].TileType = gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].TileType;
                    gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].TileControl._explosive = gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].TileControl._explosive;
                }
                else
            if (gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].special == GridManager.Special.Explosive && gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].special == GridManager.Special.Explosive)
                {
                    is_switchE_E = true;
                    switch_special = new GridManager.XY(tilenew.MyXY.X, tilenew.MyXY.Y);
                    gridManager.Grid[tileold.MyXY.X, tileold.MyXY.Y].special = GridManager.Special.None;
                    gridManager.Grid[tilenew.MyXY.X, tilenew.MyXY.Y].special = GridManager.Special.None;
                }
                // The second-clicked cell's coordinates from before the swap.
                hit_xy = new GridManager.XY(tilenew.MyXY.X, tilenew.MyXY.Y);
                temp_activecontrol = tileold;
                temp_hitcontrol = tilenew;
                GridManager.XY activexy = tileold.MyXY;
                GridManager.XY hitxy = tilenew.MyXY;
                temp_activexy = activexy;
                temp_hitxy = hitxy;

                // Each tile moves to the other's cell. GridManager then switches the grid entries,
                // and checkswap records that a swap is pending.
                tileold.Move2(hitxy);
                tilenew.Move2(activexy);
                gridManager.SwitchTiles(hitxy, activexy);
                checkswap = true;
                activeTile.GetComponentInChildren<SpriteRenderer>().color = Color.white;
                activeTile = null;
            }
            else
            {
                if (listtilesuggest != null)
                {
                    HideSuggest(listtilesuggest);
                }
                // No swap is made, so any combo state from an earlier swap is cleared before the
                // clicked tile becomes the new selection.
                is_switchE_E = is_switchcolor_color = is_switchcolor_E = is_switchcolor_VH = is_switchVH_E = is_switchVH = is_switchcolor = false;
                switch_special = null;
                checkswap = false;
                activeTile.GetComponentInChildren<SpriteRenderer>().color = Color.white;
                // When the selected tile itself was clicked, this sets it back to grey, so it
                // stays selected.
                activeTile = hit.collider.gameObject;
                activeTile.GetComponentInChildren<SpriteRenderer>().color = Color.gray;
                is_selected = true;
                selected_xy = new GridManager.XY(activeTile.GetComponent<TileControl>().MyXY.X, activeTile.GetComponent<TileControl>().MyXY.Y);
                if (!ButtonClick.offsound)
                {

                }

            }
        }
    }
}
