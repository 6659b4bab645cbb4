using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class GridManager : MonoBehaviour {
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
					if(hei == GridHeight-1){
						if(create_new_fruit && wid == newposi){
							GameObject gme = (GameObject)Instantiate(FruitPrefabs, new Vector2(wid - Fixcenter_x, GridHeight - Fixcenter_y + totaltilecreate[wid]), Quaternion.identity);
							gme.GetComponentInChildren<Renderer>().enabled = false;
							TileControl ops = gme.GetComponent<TileControl>();
							ops.GridManager = this;
							ops.MyXY = new XY(wid,hei);
							ops.roadposition.Add(new Vector3(100 + totaltilecreate[wid],0,0));
							for(int loo=0;loo<loop -  totaltilecreate[wid];loo++){
								ops.roadposition.Add(new Vector3(0,0,-99));
							}
							ops.roadposition.Add(new Vector3(wid - Fixcenter_x, hei - Fixcenter_y, 0));
							Grid[wid,hei] = new Tile(50, gme, ops, Special.None, false);
							create_new_fruit = false;
							fruitinmap = gme;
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
						if((wid+1 < GridWidth) && (Grid[wid+1,hei+1].TileType>=0 && !CheckTileAboveEmpty(wid+1,hei+1))  && (wid-1 >= 0) && (Grid[wid-1,hei+1].TileType>=0 && !CheckTileAboveEmpty(wid-1,hei+1))){
							int kkdn = Random.Range(0,2);
							if(kkdn == 0){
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

		if(checksetroad){
			for(int wid=0; wid<GridWidth; wid++){
				for(int hei=0; hei<GridHeight; hei++){
					if(Grid[wid,hei].TileType>=0 && TileWait[wid,hei]!=1){
						Grid[wid,hei].TileControl.roadposition.Add(new Vector3(0,0,-99));
					}
				}
			}
		}
		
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
}
