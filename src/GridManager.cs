/*
 * Runs a match-three board: Awake reads a level text asset into the map arrays, and Start centres
 * the board and has MakeBoard place blocks, jelly, cages and random tiles. A swap goes through
 * SwitchTiles and SwitchDone, which either swaps back or collects cells from a special combo or
 * from FindLines. ClearList then clears those cells, letting specials append more cells to the
 * same list, and starts MoveZigZag. MoveZigZag repeats FindRoadTile passes that drop tiles
 * straight, through MapLevel 3 cells or diagonally, and spawn new ones on top, recording each step
 * in TileControl.roadposition. All arrays are indexed [x,y], and row GridHeight-1 is the top.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class GridManager : MonoBehaviour {
	/// <summary>
	/// Codes 101 to 113 map to slot code-101 of allrequire and totalrequireoption, so 104 sets slot
	/// 3; any other code is ignored, and int.Parse throws on a non-numeric count. Code 110 also
	/// sets create_new_fruit, so the next refill spawns one fruit.
	/// </summary>
	private void SetRequire(int requirename,string totalrequire){
		switch(requirename){
			case 101:
				_levelmanager.allrequire[0] = true;
				_levelmanager.totalrequireoption[0] = int.Parse(totalrequire);
				break;
			case 102:
				_levelmanager.allrequire[1] = true;
				_levelmanager.totalrequireoption[1] = int.Parse(totalrequire);
				break;
			case 103:
				_levelmanager.allrequire[2] = true;
				_levelmanager.totalrequireoption[2] = int.Parse(totalrequire);
				break;
			case 104:
				_levelmanager.allrequire[3] = true;
				_levelmanager.totalrequireoption[3] = int.Parse(totalrequire);
				break;
			case 105:
				_levelmanager.allrequire[4] = true;
				_levelmanager.totalrequireoption[4] = int.Parse(totalrequire);
				break;
			case 106:
				_levelmanager.allrequire[5] = true;
				_levelmanager.totalrequireoption[5] = int.Parse(totalrequire);
				break;
			case 107:
				_levelmanager.allrequire[6] = true;
				_levelmanager.totalrequireoption[6] = int.Parse(totalrequire);
				break;
			case 108:
				_levelmanager.allrequire[7] = true;
				_levelmanager.totalrequireoption[7] = int.Parse(totalrequire);
				break;
			case 109:
				_levelmanager.allrequire[8] = true;
				_levelmanager.totalrequireoption[8] = int.Parse(totalrequire);
				break;
			case 110:
				_levelmanager.allrequire[9] = true;
				_levelmanager.totalrequireoption[9] = int.Parse(totalrequire);
				create_new_fruit= true;
				break;
			case 111:
				_levelmanager.allrequire[10] = true;
				_levelmanager.totalrequireoption[10] = int.Parse(totalrequire);
				break;
			case 112:
				_levelmanager.allrequire[11] = true;
				_levelmanager.totalrequireoption[11] = int.Parse(totalrequire);
				break;
			case 113:
				_levelmanager.allrequire[12] = true;
				_levelmanager.totalrequireoption[12] = int.Parse(totalrequire);
				break;
		}
	}

	//--------------------------------------
	//Check Tile On Brick on the Down lane.
	//--------------------------------------
	private bool CheckTileUnderBrick(int x, int y){
		// Scans upward from the cell above (x,y), skipping empty and MapLevel 3 cells, and returns
		// true when the first other cell is MapLevel 0 (no tile can drop straight in). It returns
		// false if a tile comes first or the top is reached. FindRoadTile then fills the empty
		// cell diagonally.
		for(int mty1 = y+1 ; mty1 < GridHeight ; mty1++){
			if(Grid[x,mty1].TileType==-1){
				continue;
			}
			
			if(MapLevel[x,mty1]==3){
				continue;
			}
			
			if(Grid[x,mty1].TileType >= 0 ){
				return false;
			}
			
			if(MapLevel[x,mty1]== 0){
				return true;
			}

			
		}	
		return false;
	}

	//--------------------------------------
	//Check the Above Tile if empty
	//--------------------------------------
	private bool CheckTileAboveEmpty(int x, int y){
		// Scans downward from the cell below (x,y), passing tiles and MapLevel 3 cells: true when
		// an empty cell comes before a MapLevel 0 cell, false otherwise or at the bottom. A
		// neighbour is taken diagonally only when false, so a tile with its own gap below falls
		// straight first.
		for(int mty1 = y-1 ; mty1 >= 0 ; mty1--){
			if(Grid[x,mty1].TileType>=0){
				continue;
			}
			
			if(MapLevel[x,mty1]==3){
				continue;
			}
			
			if(Grid[x,mty1].TileType==-1){
				return true; 
			}
			
			if(MapLevel[x,mty1]== 0){
				return false;
			}
		}	
		return false;
	}

	//--------------------------------------
	//Find Tile on the Road to Fall by order
	//--------------------------------------
	void FindRoadTile()
	{
		// One pass moves each tile at most one step and reports any movement through checksetroad.
		// The fruit column is chosen at random among columns whose top cell holds a tile; that
		// tile can fall earlier in this pass, since rows run bottom to top, leaving the top empty
		// for the fruit. With no such column, column 0 is used.
		List<int> posibebox = new List<int>();
		int newposi = 0;
		for(int wid=0; wid<GridWidth; wid++){
			if(Grid[wid,GridHeight-1].TileType>=0){
				posibebox.Add(wid);
			}
		}
		if(posibebox.Count>0){
			newposi = posibebox[Random.Range(0,posibebox.Count)];
		}
		for(int hei=0; hei<GridHeight; hei++){
			for(int wid=0; wid<GridWidth; wid++){
				if(Grid[wid,hei].TileType==-1){
					// Only the top row spawns tiles. Each spawn in a column this refill starts one
					// unit higher: with GridHeight 9, Fixcenter_y 4 and one tile already made, y =
					// 9 - 4 + 1 = 6, two above the top row at 4.
					if(hei == GridHeight-1){
						if(create_new_fruit && wid == newposi){
							GameObject fruit = Instantiate(FruitPrefabs, new Vector2(wid - Fixcenter_x, GridHeight - Fixcenter_y + totaltilecreate[wid]), Quaternion.identity);
							fruit.GetComponentInChildren<Renderer>().enabled = false;
							TileControl fruitcontrol = fruit.GetComponent<TileControl>();
							fruitcontrol.GridManager = this;
							fruitcontrol.MyXY = new XY(wid,hei);
							fruitcontrol.roadposition.Add(new Vector3(100 + totaltilecreate[wid],0,0));
							// Pads with one (0,0,-99) entry per pass already run, less the tiles
							// already spawned in this column: loop 3 and totaltilecreate 1 give
							// two entries.
							for(int loo=0;loo<loop -  totaltilecreate[wid];loo++){
								fruitcontrol.roadposition.Add(new Vector3(0,0,-99));
							}
							fruitcontrol.roadposition.Add(new Vector3(wid - Fixcenter_x, hei - Fixcenter_y, 0));
							// The fruit is stored with tile type 50, which ClearList skips, and
							// create_new_fruit is cleared so only one fruit spawns.
							Grid[wid,hei] = new Tile(50, fruit, fruitcontrol, Special.None, false);
							create_new_fruit = false;
							fruitinmap = fruit;
						}else{
							int id = Random.Range(0, TilePrefabs.Length);
							GameObject go = SimplePool.Spawn(TilePrefabs[id], new Vector2(wid - Fixcenter_x, GridHeight - Fixcenter_y + totaltilecreate[wid]), Quaternion.identity);
							go.GetComponentInChildren<Renderer>().enabled = false;
							TileControl tc = go.GetComponent<TileControl>();
							tc.GridManager = this;
							tc.MyXY = new XY(wid,hei);
							tc.roadposition.Add(new Vector3(100 + totaltilecreate[wid],0,0));
							for(int loo=0;loo<loop -  totaltilecreate[wid];loo++){
								tc.roadposition.Add(new Vector3(0,0,-99));
							}
							tc.roadposition.Add(new Vector3(wid - Fixcenter_x, hei - Fixcenter_y, 0));
							Grid[wid,hei] = new Tile(id, go, tc, Special.None, false);
						}
						TileWait[wid,hei] = 1;
						checksetroad = true;
						totaltilecreate[wid]++;
					}else if(Grid[wid,hei+1].TileType>=0){
						Grid[wid,hei] = Grid[wid, hei+1];
						Grid[wid,hei].TileControl.MyXY = new XY(wid,hei);
						Grid[wid,hei].TileControl.roadposition.Add(new Vector3(wid - Fixcenter_x, hei - Fixcenter_y, 0));
						Grid[wid,hei+1] = new Tile();
						TileWait[wid,hei] = 1;
						checksetroad = true;
					}else if(MapLevel[wid,hei+1]==3){
						bool foundtile = false;
						int finaltilepositionID = -1;
						for(int hei2=hei+1;hei2<GridHeight;hei2++){
							if(MapLevel[wid,hei2]==3){
								continue;
							}else{
								if(Grid[wid,hei2].TileType >= 0){
									foundtile = true;
									finaltilepositionID = hei2;
									break;
								}else{
									break;
								}
							}
						}
						if(foundtile){
							Grid[wid,hei] = Grid[wid,finaltilepositionID];
							Grid[wid,hei].TileControl.MyXY = new XY(wid,hei);
							Grid[wid,hei].TileControl.roadposition.Add(new Vector3(wid - Fixcenter_x, hei - Fixcenter_y, 0));
							Grid[wid,finaltilepositionID] = new Tile();
							TileWait[wid,hei] = 1;
							checksetroad = true;
						}
					}else if (CheckTileUnderBrick(wid,hei)){
						// Both diagonal neighbours above can come, so one is picked at random;
						// otherwise the left one is tried before the right.
						if((wid+1 < GridWidth) && (Grid[wid+1,hei+1].TileType>=0 && !CheckTileAboveEmpty(wid+1,hei+1))  && (wid-1 >= 0) && (Grid[wid-1,hei+1].TileType>=0 && !CheckTileAboveEmpty(wid-1,hei+1))){
							int side = Random.Range(0,2);
							if(side == 0){
								Grid[wid,hei] = Grid[wid+1,hei+1];
								Grid[wid,hei].TileControl.MyXY = new XY(wid,hei);
								Grid[wid,hei].TileControl.roadposition.Add(new Vector3(wid - Fixcenter_x, hei - Fixcenter_y, 0));
								Grid[wid+1,hei+1] = new Tile();
								TileWait[wid,hei] = 1;
								checksetroad = true;
							} else {
								Grid[wid,hei] = Grid[wid-1,hei+1];
								Grid[wid,hei].TileControl.MyXY = new XY(wid,hei);
								Grid[wid,hei].TileControl.roadposition.Add(new Vector3(wid - Fixcenter_x, hei - Fixcenter_y, 0));
								Grid[wid-1,hei+1] = new Tile();
								TileWait[wid,hei] = 1;
								checksetroad = true;
							}
						}else if((wid-1 >= 0) && Grid[wid-1,hei+1].TileType>=0 && !CheckTileAboveEmpty(wid-1,hei+1)){
							Grid[wid,hei] = Grid[wid-1,hei+1];
							Grid[wid,hei].TileControl.MyXY = new XY(wid,hei);
							Grid[wid,hei].TileControl.roadposition.Add(new Vector3(wid - Fixcenter_x, hei - Fixcenter_y, 0));
							Grid[wid-1,hei+1] = new Tile();
							TileWait[wid,hei] = 1;
							checksetroad = true;
						}else if((wid+1 < GridWidth) && Grid[wid+1,hei+1].TileType>=0 && !CheckTileAboveEmpty(wid+1,hei+1)){
							Grid[wid,hei] = Grid[wid+1,hei+1];
							Grid[wid,hei].TileControl.MyXY = new XY(wid,hei);
							Grid[wid,hei].TileControl.roadposition.Add(new Vector3(wid - Fixcenter_x, hei - Fixcenter_y, 0));
							Grid[wid+1,hei+1] = new Tile();
							TileWait[wid,hei] = 1;
							checksetroad = true;
						}
					}
				}

			}	
		}

		// Tiles that did not move in a pass that moved anything get a (0,0,-99) entry, so every
		// tile gains one road entry per such pass.
		if(checksetroad){
			for(int wid=0; wid<GridWidth; wid++){
				for(int hei=0; hei<GridHeight; hei++){
					if(Grid[wid,hei].TileType>=0 && TileWait[wid,hei]!=1){
						Grid[wid,hei].TileControl.roadposition.Add(new Vector3(0,0,-99));
					}
				}
			}
		}
		
		// TileWait only marks cells filled in the current pass, so it is cleared before the next
		// one.
		for(int wid=0; wid<GridWidth; wid++){
			for(int hei=0; hei<GridHeight; hei++){
				TileWait[wid,hei] = 0;
			}
		}
	}


	//--------------------------------------
	//Breaking Tile Block
	//--------------------------------------
	public void BreakTileBlock(int x, int y, int _tiletype, Special _special)
	{
		// Puts a new tile of the given type and special where a block stood, and sets
		// MapJewelBlock to -1 and MapLevel to 1 so FindLines and the refill treat the cell as a
		// normal playable cell.
		GameObject go = SimplePool.Spawn(TilePrefabs[_tiletype], new Vector2(x - Fixcenter_x, y - Fixcenter_y), Quaternion.identity);
		TileControl tc = go.GetComponent<TileControl>();
		tc.GridManager = this;
		tc.MyXY = new XY(x,y);

		Grid[x,y] = new Tile(_tiletype, go, tc, _special, false);
		SetSpriteDiamond(Grid[x,y],_special);
		MapJewelBlock[x,y] = -1;
		MapLevel[x,y] = 1;
	}

	//--------------------------------------
	//Start Finding Tile on the Road
	//--------------------------------------
	IEnumerator MoveZigZag()
	{
		// Passes repeat until one moves nothing; loop counts them, and FindRoadTile uses it for
		// padding new tiles' roads. Afterwards every tile with road entries starts moving; if none
		// has any, CheckAfterMoveDone runs at once.
		if(delay == 2){
			yield return new WaitForSeconds(0.2f);
		}
		for(int wid=0; wid<GridWidth; wid++){
			totaltilecreate[wid] = 0;
			for(int hei=0; hei<GridHeight; hei++){
				TileWait[wid,hei] = 0;
			}
		}

		checksetroad = true;
		loop = 0;
		while(checksetroad){
			checksetroad = false;
			FindRoadTile();
			loop++;
		}
		
		alltilenomove = true;
		for(int wid=0; wid<GridWidth; wid++){
			for(int hei=0; hei<GridHeight; hei++){
				if(Grid[wid,hei].TileType>=0 && Grid[wid,hei].TileControl.roadposition.Count>0){
					alltilenomove = false;
					Grid[wid,hei].TileControl.StartMoveZigZag();
				}
			}
		}
		
		if(alltilenomove){
			CheckAfterMoveDone();
		}

		yield return null;
	
	}

	/// <summary>
	/// Cell coordinate compared by value, so List.Contains finds equal cells created separately.
	/// The hash is X*1000+Y, e.g. (2,5) gives 2005, unique while Y stays 0 to 999.
	/// </summary>
	public class XY {
		public int X;
		public int Y;

		public XY(int x, int y){
			X = x;
			Y = y;
		}

		public override bool Equals(object obj){
			XY xy = obj as XY;
			return xy != null && xy.X == X && xy.Y == Y;
		}

		public override int GetHashCode(){
			return X * 1000 + Y;
		}
	}

	/// <summary>
	/// A default Tile has TileType -1, an empty playable cell; MakeBoard gives -2 to cells whose
	/// MapLevel is not 1.
	/// </summary>
	public class Tile {
		public int TileType = -1;
		public GameObject GO;
		public TileControl TileControl;
		public Special special;
		public bool pre_blow_up;

		public Tile(){
		}

		public Tile(int tileType, GameObject go, TileControl tileControl, Special _special, bool _pre_blow_up){
			TileType = tileType;
			GO = go;
			TileControl = tileControl;
			special = _special;
			pre_blow_up = _pre_blow_up;
		}
	}

	public enum Special { None, Horizontal, Vertical, Explosive, Color, CrossLeft, CrossRight, HorVer, CrossLR, LeftRightHorVer }

	public static int LEVEL_SELECTED = 1;
	public static bool LevelDone;
	/// <summary>
	/// Set in Start to half the grid span, so cells centre on the origin: GridWidth 9 gives 4,
	/// putting column 0 at x -4 and column 8 at x 4.
	/// </summary>
	public static float Fixcenter_x;
	public static float Fixcenter_y;
	public static int gridHeight;
	public static bool createormix;

	public int GridWidth, GridHeight;
	public GameObject[] TilePrefabs;
	public GameObject FruitPrefabs;
	public GameObject[] Effect;
	public GameObject particlefruit;
	public GameObject particlecreatespecial;
	public AudioSource combo_thunder, combo_bom;
	public Transform map;
	public LevelManager _levelmanager;
	public GameManager _gamemanager;
	public int addscore;
	public GameObject JellyPrefab;
	public GameObject JewelBlockPrefab;
	public GameObject[] CagePrefabs;
	public GameObject FlyToJewelPrefab;

	public Tile[,] Grid;
	/// <summary>
	/// 1 is a playable cell, 3 a cell falling tiles pass down through, 0 any other cell.
	/// </summary>
	public int[,] MapLevel;
	/// <summary>
	/// Jewel type of the block in a cell, or -1; FindLines counts it in place of the cell's tile.
	/// </summary>
	public int[,] MapJewelBlock;
	public GameObject[,] JewelBlockObject;
	public bool matched;
	int movingTiles;
	bool alltilenomove;
	int pos_special_x = -1;
	int pos_special_y;
	Special specialType;
	int delay;
	/// <summary>
	/// Number of FindRoadTile passes run in the current refill.
	/// </summary>
	int loop;
	/// <summary>
	/// Tiles spawned per column in the current refill; sets spawn height and road padding.
	/// </summary>
	int[] totaltilecreate;
	/// <summary>
	/// 1 for cells filled in the current pass, reset after each pass.
	/// </summary>
	int[,] TileWait;
	bool checksetroad;
	bool create_new_fruit;
	GameObject fruitinmap;
	bool destroyfruit;
	List<XY> posSpecialCreated = new List<XY>();
	List<Tile> tileSpecialCreated = new List<Tile>();
	int[,] mapcode;
	JellyBreak[,] jelly;
	List<CageBlock> cages = new List<CageBlock>();
	/// <summary>
	/// Indexed by tile type 0 to 5; SetColorEffect leaves other types uncoloured.
	/// </summary>
	static Color[] jewelcolors = { new Color(1f, 0.3f, 0.3f), new Color(1f, 0.6f, 0.2f), new Color(1f, 0.9f, 0.2f), new Color(0.3f, 0.9f, 0.3f), new Color(0.3f, 0.6f, 1f), new Color(0.8f, 0.4f, 1f) };

	//--------------------------------------
	//Read the level file (none where the scene has a GameManager)
	//--------------------------------------
	void Awake(){
		LevelDone = false;
		string[] lines = new string[0];
		if(_gamemanager == null){
			// Header: width, height, moves, seconds, then the three star scores; a moves or
			// seconds value above zero turns that limit on.
			lines = Resources.Load<TextAsset>("Levels/" + LEVEL_SELECTED).text.Replace("\r", "").Split(new char[]{'\n'}, System.StringSplitOptions.RemoveEmptyEntries);
			string[] head = lines[0].Split(new char[]{' '}, System.StringSplitOptions.RemoveEmptyEntries);
			GridWidth = int.Parse(head[0]);
			GridHeight = int.Parse(head[1]);
			_levelmanager.limitmove = int.Parse(head[2]) > 0;
			_levelmanager.limittime = int.Parse(head[3]) > 0;
			if(_levelmanager.limitmove){
				_levelmanager.MovesCountDown = int.Parse(head[2]);
			}
			if(_levelmanager.limittime){
				_levelmanager.TimesCountDown = int.Parse(head[3]);
			}
			_levelmanager.score1Star = int.Parse(head[4]);
			_levelmanager.score2Star = int.Parse(head[5]);
			_levelmanager.score3Star = int.Parse(head[6]);
		}
		int first = lines.Length - GridHeight;
		for(int n = 1; n < first; n++){
			string[] require = lines[n].Split(new char[]{' '}, System.StringSplitOptions.RemoveEmptyEntries);
			SetRequire(int.Parse(require[0]), require[1]);
		}
		mapcode = new int[GridWidth, GridHeight];
		for(int wid = 0; wid < GridWidth; wid++){
			for(int hei = 0; hei < GridHeight; hei++){
				mapcode[wid,hei] = lines.Length == 0 ? 1 : lines[first + GridHeight - 1 - hei][wid] - '0';
			}
		}
		Grid = new Tile[GridWidth, GridHeight];
		MapLevel = new int[GridWidth, GridHeight];
		MapJewelBlock = new int[GridWidth, GridHeight];
		JewelBlockObject = new GameObject[GridWidth, GridHeight];
		jelly = new JellyBreak[GridWidth, GridHeight];
		TileWait = new int[GridWidth, GridHeight];
		totaltilecreate = new int[GridWidth];
	}

	void Start(){
		// The centre offsets must be set before MakeBoard, which places everything with them.
		Fixcenter_x = (GridWidth - 1) / 2f;
		Fixcenter_y = (GridHeight - 1) / 2f;
		gridHeight = GridHeight;
		MakeBoard();
		if(_gamemanager == null){
			StartCoroutine(_levelmanager.RewardStartLevel());
		}
	}

	//--------------------------------------
	//Blocks of the level, then the tiles
	//--------------------------------------
	void MakeBoard(){
		// Codes 1 and 2 become playable cells, 2 adding jelly; 3 becomes MapLevel 3; 4 a jewel
		// block of random type; 5 and up a cage, with everything else MapLevel 0.
		cages.Clear();
		for(int wid = 0; wid < GridWidth; wid++){
			for(int hei = 0; hei < GridHeight; hei++){
				int code = mapcode[wid,hei];
				Vector3 pos = new Vector3(wid - Fixcenter_x, hei - Fixcenter_y, 0);
				MapLevel[wid,hei] = code == 1 || code == 2 ? 1 : code == 3 ? 3 : 0;
				MapJewelBlock[wid,hei] = code == 4 ? Random.Range(0, TilePrefabs.Length) : -1;
				Grid[wid,hei] = MapLevel[wid,hei] == 1 ? new Tile() : new Tile(-2, null, null, Special.None, false);
				JewelBlockObject[wid,hei] = code == 4 ? Instantiate(JewelBlockPrefab, pos, Quaternion.identity) : null;
				jelly[wid,hei] = code == 2 ? Instantiate(JellyPrefab, pos, Quaternion.identity).GetComponent<JellyBreak>() : null;
				if(code == 2){
					jelly[wid,hei].levelmanager = _levelmanager;
				}else if(code == 4){
					JewelBlock jb = JewelBlockObject[wid,hei].GetComponent<JewelBlock>();
					jb.myX = wid;
					jb.myY = hei;
					jb.JewelBlockType = MapJewelBlock[wid,hei];
					jb.grimanager = this;
					jb.levelmanager = _levelmanager;
				}else if(code >= 5){
					// Cage prefab index is code-5; codes 6 and 8 shift x by 1 instead of 0.5,
					// codes 7 and 8 shift y by 1. Code 8 uses prefab 3 at offset (1,1).
					CageBlock cage = Instantiate(CagePrefabs[code - 5], pos + new Vector3(code == 6 || code == 8 ? 1 : 0.5f, code == 7 || code == 8 ? 1 : 0.5f, 0), Quaternion.identity).GetComponent<CageBlock>();
					cage.grimanager = this;
					cage.levelmanager = _levelmanager;
					if(code == 5){
						cage.SetDataXY(wid, hei);
					}else if(code == 6){
						cage.SetDataXY32(wid, hei);
					}else if(code == 7){
						cage.SetDataXY23(wid, hei);
					}else{
						cage.SetDataXY33(wid, hei);
					}
					cages.Add(cage);
				}
			}
		}
		MakeTiles();
	}

	//--------------------------------------
	//New jewels for the empty and plain cells: no line, and a move left
	//--------------------------------------
	void MakeTiles(){
		// Replaces every playable tile with type 0 to 5 and no special, plus every empty playable
		// cell; fruit and specials keep their place.
		List<XY> cells = new List<XY>();
		for(int wid = 0; wid < GridWidth; wid++){
			for(int hei = 0; hei < GridHeight; hei++){
				if(MapLevel[wid,hei] == 1 && Grid[wid,hei].TileType <= 5 && Grid[wid,hei].special == Special.None){
					if(Grid[wid,hei].GO != null){
						SimplePool.Despawn(Grid[wid,hei].GO);
					}
					cells.Add(new XY(wid, hei));
				}
			}
		}
		// Types are rerolled, without objects, while CheckCreateMatched() is true or
		// SuggestMatched() returns null; objects are spawned once a layout passes.
		do{
			foreach(XY xy in cells){
				Grid[xy.X,xy.Y] = new Tile(Random.Range(0, TilePrefabs.Length), null, null, Special.None, false);
			}
		}while(CheckCreateMatched() || SuggestMatched() == null);
		// createormix stays true only while the accepted tiles are spawned.
		createormix = true;
		foreach(XY xy in cells){
			GameObject go = SimplePool.Spawn(TilePrefabs[Grid[xy.X,xy.Y].TileType], new Vector2(xy.X - Fixcenter_x, xy.Y - Fixcenter_y), Quaternion.identity);
			go.transform.SetParent(map);
			TileControl tc = go.GetComponent<TileControl>();
			tc.GridManager = this;
			tc.MyXY = xy;
			Grid[xy.X,xy.Y] = new Tile(Grid[xy.X,xy.Y].TileType, go, tc, Special.None, false);
		}
		createormix = false;
	}

	public void resetmap(){
		// Clears the swap and special state, then rebuilds blocks and tiles with the current
		// mapcode.
		movingTiles = 0;
		pos_special_x = -1;
		matched = false;
		MakeBoard();
	}

	//--------------------------------------
	//The player's move: PlayerInput has started both tiles moving
	//--------------------------------------
	public void SwitchTiles(XY a, XY b){
		// The grid is swapped at once so SwitchDone reads the new layout; SwitchDone swaps back if
		// the move clears nothing.
		alltilenomove = true;
		Tile tile = Grid[a.X,a.Y];
		Grid[a.X,a.Y] = Grid[b.X,b.Y];
		Grid[b.X,b.Y] = tile;
		StartCoroutine(SwitchDone(a, b));
	}

	IEnumerator SwitchDone(XY a, XY b){
		// Waits while movingTiles is above zero before judging the swap.
		while(movingTiles > 0){
			yield return null;
		}
		List<XY> destroy = new List<XY>();
		XY sp = PlayerInput.switch_special;
		int ta = Grid[a.X,a.Y].TileType;
		int tb = Grid[b.X,b.Y].TileType;
		if(PlayerInput.is_switchcolor || PlayerInput.is_switchcolor_color){
			Grid[a.X,a.Y].special = Grid[b.X,b.Y].special = Special.None;
		}
		// Two colour tiles: a square of radius width plus height from (0,0) covers the whole
		// board.
		if(PlayerInput.is_switchcolor_color){
			AddSquare(destroy, 0, 0, GridWidth + GridHeight);
		}else if(PlayerInput.is_switchcolor){
			// Whichever of the pair has type 10 is added itself, plus every tile of the other
			// one's type.
			AddType(destroy, ta == 10 ? tb : ta);
			destroy.Add(ta == 10 ? a : b);
		}else if(PlayerInput.is_switchVH){
			AddLine(destroy, sp.X, sp.Y, 1, 0);
			AddLine(destroy, sp.X, sp.Y, 0, 1);
		}else if(PlayerInput.is_switchVH_E){
			// Three columns and three rows through the special cell.
			for(int k = -1; k < 2; k++){
				AddLine(destroy, sp.X + k, sp.Y, 0, 1);
				AddLine(destroy, sp.X, sp.Y + k, 1, 0);
			}
		}else if(PlayerInput.is_switchcolor_VH || PlayerInput.is_switchcolor_E){
			// Every tile of type ta gets a stripe (random direction) or explosive special;
			// ClearList then fires each one in turn.
			AddType(destroy, ta);
			foreach(XY xy in destroy){
				if(Grid[xy.X,xy.Y].TileType == ta){
					Grid[xy.X,xy.Y].special = PlayerInput.is_switchcolor_E ? Special.Explosive : Random.Range(0, 2) == 0 ? Special.Horizontal : Special.Vertical;
					SetSpriteDiamond(Grid[xy.X,xy.Y], Grid[xy.X,xy.Y].special);
				}
			}
		}else if(PlayerInput.is_switchE_E){
			// A 5 by 5 square round the special cell.
			AddSquare(destroy, sp.X, sp.Y, 2);
		}
		// The combo flags are cleared here so the next swap starts with none set.
		PlayerInput.is_switchcolor = PlayerInput.is_switchVH = PlayerInput.is_switchVH_E = PlayerInput.is_switchcolor_VH = PlayerInput.is_switchcolor_color = PlayerInput.is_switchcolor_E = PlayerInput.is_switchE_E = false;
		List<List<XY>> lines = FindLines();
		// A swap that clears nothing is undone and uses no move; the level is checked once
		// GameManager.is_move_down is false.
		if(destroy.Count == 0 && lines.Count == 0){
			Tile tile = Grid[a.X,a.Y];
			Grid[a.X,a.Y] = Grid[b.X,b.Y];
			Grid[b.X,b.Y] = tile;
			Grid[a.X,a.Y].TileControl.MoveBack(a);
			Grid[b.X,b.Y].TileControl.MoveBack(b);
			while(GameManager.is_move_down){
				yield return null;
			}
			_levelmanager.CheckLevelStatus();
			yield break;
		}
		// Only a swap that clears something uses a move.
		if(_levelmanager.limitmove){
			_levelmanager.MovesCountDown--;
		}
		if(destroy.Count > 0){
			matched = true;
			ClearList(destroy);
		}else{
			ClearLines(lines, a, b);
		}
	}

	//--------------------------------------
	//The lines of 3 or more of one jewel (a jewel block's jewel counts)
	//--------------------------------------
	List<List<XY>> FindLines(){
		// d 0 walks along x and d 1 along y. A run starts only at a cell whose previous cell (x-1
		// or y-1) differs, so same-type cells at x 2 to 5 give one line of 4 starting at x 2. A
		// cell in both a row and a column appears in two lines.
		List<List<XY>> lines = new List<List<XY>>();
		for(int wid = 0; wid < GridWidth; wid++){
			for(int hei = 0; hei < GridHeight; hei++){
				int t = MapJewelBlock[wid,hei] >= 0 ? MapJewelBlock[wid,hei] : Grid[wid,hei].TileType;
				for(int d = 0; d < 2; d++){
					if(t < 0 || t > 5 || !CheckForTileType(wid, hei, t) || CheckForTileType(wid - 1 + d, hei - d, t)){
						continue;
					}
					List<XY> line = new List<XY>();
					while(CheckForTileType(wid + line.Count * (1 - d), hei + line.Count * d, t)){
						line.Add(new XY(wid + line.Count * (1 - d), hei + line.Count * d));
					}
					if(line.Count >= 3){
						lines.Add(line);
					}
				}
			}
		}
		return lines;
	}

	//--------------------------------------
	//Clear the lines: 4 makes a stripe, 5 a colour tile, lines that cross a bomb
	//--------------------------------------
	bool ClearLines(List<List<XY>> lines, XY a, XY b){
		// A cell already added by an earlier line lies where two lines cross; the first such cell,
		// while no special is pending, becomes the place for an explosive.
		matched = lines.Count > 0;
		List<XY> destroy = new List<XY>();
		foreach(List<XY> line in lines){
			foreach(XY xy in line){
				if(destroy.Contains(xy) && pos_special_x == -1){
					pos_special_x = xy.X;
					pos_special_y = xy.Y;
					specialType = Special.Explosive;
					particlecreatespecial.transform.position = new Vector3(xy.X - Fixcenter_x, xy.Y - Fixcenter_y, 0);
					particlecreatespecial.SetActive(true);
				}
				destroy.Add(xy);
			}
		}
		foreach(List<XY> line in lines){
			int i = -1;
			int best = -1;
			for(int n = 0; n < line.Count; n++){
				// Ranks cells for the new special: 2 for a swapped cell, 1 for the middle cell, 0
				// for others, first highest wins. A line of 5 with b at index 3 picks index 3 over
				// the middle index 2.
				int rank = line[n].Equals(a) || line[n].Equals(b) ? 2 : n == line.Count / 2 ? 1 : 0;
				if(rank > best && Grid[line[n].X,line[n].Y].TileType >= 0 && Grid[line[n].X,line[n].Y].TileType <= 5){
					i = n;
					best = rank;
				}
			}
			// 5 or more gives a colour special, 4 gives horizontal when the first two cells share
			// Y, else vertical; 3 gives none.
			if(i >= 0 && line.Count >= 5){
				SpecialDiamondColor(line, destroy, i);
			}else if(i >= 0 && line.Count == 4 && line[0].Y == line[1].Y){
				SpecialDiamondHorizontal(line, destroy, i);
			}else if(i >= 0 && line.Count == 4){
				SpecialDiamondVertical(line, destroy, i);
			}
		}
		if(matched){
			ClearList(destroy);
		}
		return matched;
	}

	//--------------------------------------
	//Clear these cells (specials fire in turn), put back the new specials, refill
	//--------------------------------------
	void ClearList(List<XY> destroy){
		// Reads destroy by index so cells that FireSpecial appends are handled in the same loop,
		// giving chain reactions. done skips cells met again, since lines and specials add cells
		// more than once.
		List<XY> done = new List<XY>();
		List<CageBlock> hitcages = new List<CageBlock>();
		for(int n = 0; n < destroy.Count; n++){
			XY xy = destroy[n];
			if(done.Contains(xy)){
				continue;
			}
			done.Add(xy);
			// A block cell only takes a hit and keeps its tile; once its MapLevel is 1 the
			// reference is dropped, so later hits skip it.
			if(JewelBlockObject[xy.X,xy.Y] != null && MapJewelBlock[xy.X,xy.Y] >= 0){
				JewelBlockObject[xy.X,xy.Y].GetComponent<JewelBlock>().Hit++;
				if(MapLevel[xy.X,xy.Y] == 1){
					JewelBlockObject[xy.X,xy.Y] = null;
				}
				continue;
			}
			Tile tile = Grid[xy.X,xy.Y];
			// Empty, blocked and fruit cells are not cleared.
			if(tile.TileType < 0 || tile.TileType == 50){
				continue;
			}
			// Fires before despawning, since FireSpecial reads the tile's position.
			FireSpecial(xy, tile, destroy);
			ShowAddScore2(addscore, xy.X, xy.Y);
			// Jewel types 0 to 5 use requirement slots 3 to 8, set by codes 104 to 109.
			if(tile.TileType <= 5 && _levelmanager.allrequire[3 + tile.TileType] && _levelmanager.totalrequireoption[3 + tile.TileType] > 0){
				CountJewel(tile);
			}
			if(jelly[xy.X,xy.Y] != null){
				jelly[xy.X,xy.Y].Hit++;
			}
			// hitcages lets each cage take at most one hit per ClearList call, however many of its
			// cells are cleared.
			foreach(CageBlock cage in cages){
				if(cage.ListXYBreakCage.Contains(xy) && !hitcages.Contains(cage)){
					hitcages.Add(cage);
					cage.Hit++;
				}
			}
			SimplePool.Despawn(tile.GO);
			Grid[xy.X,xy.Y] = new Tile();
		}
		// Queued special tiles are put back after the loop, so clearing their cells cannot remove
		// them; the two lists pair by index and are emptied before the refill.
		for(int n = 0; n < posSpecialCreated.Count; n++){
			Grid[posSpecialCreated[n].X,posSpecialCreated[n].Y] = tileSpecialCreated[n];
		}
		posSpecialCreated.Clear();
		tileSpecialCreated.Clear();
		StartCoroutine(MoveZigZag());
	}

	void FireSpecial(XY xy, Tile tile, List<XY> destroy){
		// LeftRightHorVer fires row, column and both diagonals at once; Explosive adds a 3 by 3
		// square and Color every tile of a random type.
		Special s = tile.special;
		bool all = s == Special.LeftRightHorVer;
		if(s == Special.None){
			return;
		}
		if(s == Special.Horizontal || all){
			AddLine(destroy, xy.X, xy.Y, 1, 0);
		}
		if(s == Special.Vertical || all){
			AddLine(destroy, xy.X, xy.Y, 0, 1);
		}
		if(s == Special.CrossLR || all){
			AddLine(destroy, xy.X, xy.Y, 1, 1);
			AddLine(destroy, xy.X, xy.Y, 1, -1);
		}
		if(s == Special.Explosive){
			AddSquare(destroy, xy.X, xy.Y, 1);
		}
		if(s == Special.Color){
			AddType(destroy, Random.Range(0, TilePrefabs.Length));
		}
		// Effect slot 0 is used for vertical, 1 for horizontal and 2 for every other special.
		GameObject effect = SimplePool.Spawn(Effect[s == Special.Vertical ? 0 : s == Special.Horizontal ? 1 : 2], tile.GO.transform.position, Quaternion.identity);
		SetColorEffect(effect, tile.TileType, 1);
		if(!ButtonClick.offsound){
			(s == Special.Explosive ? combo_bom : combo_thunder).Play();
		}
	}

	/// <summary>
	/// k runs from -(width+height) to width+height so the line reaches both board edges from any
	/// start, including the cell itself at k 0. With dx 1 and dy -1 it is the falling diagonal.
	/// </summary>
	void AddLine(List<XY> destroy, int x, int y, int dx, int dy){
		for(int k = -GridWidth - GridHeight; k <= GridWidth + GridHeight; k++){
			if(x + k * dx >= 0 && x + k * dx < GridWidth && y + k * dy >= 0 && y + k * dy < GridHeight){
				destroy.Add(new XY(x + k * dx, y + k * dy));
			}
		}
	}

	/// <summary>
	/// Clamped to the board: r 1 gives 3 by 3, but only 2 by 2 at corner (0,0).
	/// </summary>
	void AddSquare(List<XY> destroy, int x, int y, int r){
		for(int wid = Mathf.Max(0, x - r); wid <= Mathf.Min(GridWidth - 1, x + r); wid++){
			for(int hei = Mathf.Max(0, y - r); hei <= Mathf.Min(GridHeight - 1, y + r); hei++){
				destroy.Add(new XY(wid, hei));
			}
		}
	}

	void AddType(List<XY> destroy, int t){
		for(int wid = 0; wid < GridWidth; wid++){
			for(int hei = 0; hei < GridHeight; hei++){
				if(CheckForTileType(wid, hei, t)){
					destroy.Add(new XY(wid, hei));
				}
			}
		}
	}

	//--------------------------------------
	//A jewel that the level requires flies to its icon
	//--------------------------------------
	void CountJewel(Tile tile){
		// Lowers the countdown for the jewel's type, then sends a copy of its sprite to the option
		// image showing requirement image 3+type; with several matches the last one wins, with
		// none the destination is left unset.
		switch(tile.TileType){
			case 0: _levelmanager.Jewel1Countdown--; break;
			case 1: _levelmanager.Jewel2Countdown--; break;
			case 2: _levelmanager.Jewel3Countdown--; break;
			case 3: _levelmanager.Jewel4Countdown--; break;
			case 4: _levelmanager.Jewel5Countdown--; break;
			case 5: _levelmanager.Jewel6Countdown--; break;
		}
		GameObject fly = Instantiate(FlyToJewelPrefab, tile.GO.transform.position, Quaternion.identity);
		fly.GetComponent<SpriteRenderer>().sprite = tile.GO.GetComponentInChildren<SpriteRenderer>().sprite;
		for(int k = 0; k < _levelmanager.optionimage.Length; k++){
			if(_levelmanager.optionimage[k].sprite == _levelmanager.allrequireimage[3 + tile.TileType]){
				fly.GetComponent<FlyToJewel>().destination = _levelmanager.optionimage[k].transform.position;
			}
		}
	}

	public void ShowAddScore2(int score, int x, int y){
		// The game manager's score is added only when a GameManager is present.
		_levelmanager.Score += score;
		if(_gamemanager != null){
			_gamemanager.Score += score;
		}
	}

	/// <summary>
	/// Cages whose ListmyXY holds the cell take a hit here, apart from the ListXYBreakCage hits
	/// that ClearList gives.
	/// </summary>
	public void HammerHitDestroy(int x, int y){
		List<XY> destroy = new List<XY>();
		destroy.Add(new XY(x, y));
		foreach(CageBlock cage in cages){
			if(cage.ListmyXY.Contains(destroy[0])){
				cage.Hit++;
			}
		}
		ClearList(destroy);
	}

	public void SetSpriteDiamond(Tile tile, Special special){
		tile.TileControl.SetSpriteSpecial(special);
	}

	public void SetColorEffect(GameObject effect, int tileType, float alpha){
		SpriteRenderer sr = effect.GetComponentInChildren<SpriteRenderer>();
		// Tile types outside 0 to 5 leave the effect's colour as it is.
		if(tileType >= 0 && tileType < jewelcolors.Length){
			sr.color = new Color(jewelcolors[tileType].r, jewelcolors[tileType].g, jewelcolors[tileType].b, alpha);
		}
	}

	public bool CheckNoMatched4(){
		// True when SuggestMatched returns null.
		return SuggestMatched() == null;
	}

	public IEnumerator ShowNoPossible(){
		// GameManager.is_move_down stays true for the second before MakeTiles rerolls the tiles
		// and until it ends.
		GameManager.is_move_down = true;
		if(_gamemanager != null){
			_gamemanager.NoPossible.SetActive(true);
		}
		yield return new WaitForSeconds(1f);
		MakeTiles();
		if(_gamemanager != null){
			_gamemanager.NoPossible.SetActive(false);
		}
		GameManager.is_move_down = false;
	}

	public void SetDefaultState(){
		// Every tile with an object goes back to white with its suggest animation off.
		for(int wid = 0; wid < GridWidth; wid++){
			for(int hei = 0; hei < GridHeight; hei++){
				if(Grid[wid,hei].GO != null){
					Grid[wid,hei].GO.GetComponentInChildren<SpriteRenderer>().color = Color.white;
					Grid[wid,hei].GO.GetComponent<Animator>().SetBool("suggest", false);
				}
			}
		}
	}

	//--------------------------------------
	//Each move or second left becomes score, then the level is complete
	//--------------------------------------
	public IEnumerator AddLevelCompleteBonusScore(){
		GameManager.is_move_down = true;
		yield return new WaitForSeconds(0.5f);
		// Counts down moves when moves are limited, otherwise seconds; each step adds addscore*5
		// and waits 0.1 s. Three moves and addscore 10 give 150 points over 0.3 s before
		// LevelComplete.
		while(_levelmanager.limitmove ? _levelmanager.MovesCountDown > 0 : _levelmanager.TimesCountDown > 0){
			if(_levelmanager.limitmove){
				_levelmanager.MovesCountDown--;
			}else{
				_levelmanager.TimesCountDown--;
			}
			ShowAddScore2(addscore * 5, 0, 0);
			yield return new WaitForSeconds(0.1f);
		}
		_levelmanager.LevelComplete();
	}
}
