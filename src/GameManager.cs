/*
 * Runs the timed level mode: a per-second countdown, the score, a level table and a saved top-ten
 * ranking. When the score earned on a level reaches its requirement, the Score setter stops the
 * clock and keeps the remaining seconds as a bonus. FixedUpdate then waits for the board to
 * settle, and Update plays the bonus tally. ShowNextLevel adds the bonus and opens the next-level
 * or win menu. The startnextlevel flag clears the board and loads the next entry of listLevel.
 * When selectfree is set, all of this level logic is skipped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One level's countdown length in seconds and the score needed within that level.
/// </summary>
[System.Serializable]
public class Levelinfo
{
	public int time;
	public int requirescore;
	
}

public class GameManager : MonoBehaviour
{
	public Text Score_text;
	public Text minute_text;
	public Text seconds_text;
	public Text current_score_text;
	public Text require_score_text;
	public Text nextlevel_text;
	public Text gameoverscore_text;
	public Text youwinscore_text;
	public Text currentlevel_text;
	public Text score_bonus;

	public GameObject MenuNextLevel;
	public GameObject MenuGameOver;
	public GameObject MenuYouWin;
	public GameObject FlyBonusScore;
	public GameObject NoPossible;

	private int score;	
	private int time;

	public int Score {
		get { return score; }
		set {
			score = value;
			Score_temp = score;
			Score_text.text = score.ToString ();


			// Score earned on this level is the total minus the total when the level began.
			// Reaching the requirement stops the countdown, flags completion and stores the
			// seconds left as the bonus.
			if (!selectfree) {
				score_on_current_level = score - scorelastlevel;
				current_score_text.text = string.Format ("{0:D4}", score_on_current_level);
				if (score_on_current_level >= currentLevel.requirescore) {
					startcountdown = false;
					startcheckmovedone = true;
					completecurrentlevel = true;
					totalbonusScore = TIME;
				}
			}


		}
	}

	public int TIME {
		
		get { return time; }
		set {
			time = value;
			// The seconds field is the remainder after whole minutes; for example, 125 shows as 02
			// and 05.
			minute_text.text = string.Format ("{0:D2}", time / 60);
			seconds_text.text = string.Format ("{0:D2}", time - (time / 60) * 60);
			if (time < 6 && !waringsound.isPlaying && !ButtonClick.offsound) {
				waringsound.Play ();
			}

			// Running out of time records the score in the ranking once, shows the game-over menu
			// and may show an interstitial ad.
			if (time <= 0) {
				gameoverscore_text.text = Score_temp.ToString ();
				if (!MenuGameOver.activeSelf) {
					// The ranking is kept in descending order under keys rankm0 to rankm9. The
					// score goes in at the first slot it beats, and lower entries shift down one
					// slot, dropping rankm9. For example, with 50, 30, 20 stored, a score of 40
					// lands in rankm1, and 30 and 20 move to rankm2 and rankm3. An equal score
					// stops the search, so it is not inserted twice. Because unset keys read as 0,
					// a score of 0 is never stored.
					for (int i = 0; i < 10; i++) {
						if (Score_temp == PlayerPrefs.GetInt ("rankm" + i.ToString ())) {
							break;
						} else {
							if (Score_temp > PlayerPrefs.GetInt ("rankm" + i.ToString ())) {
								List<int> listtemp = new List<int> ();
								for (int j = i; j < 9; j++) {
									listtemp.Add (PlayerPrefs.GetInt ("rankm" + j.ToString ()));
								}
								for (int k = i + 1; k < 10; k++) {
									PlayerPrefs.SetInt ("rankm" + k.ToString (), listtemp [k - i - 1]);
								}
								PlayerPrefs.SetInt ("rankm" + i.ToString (), Score_temp);
								break;
							}
						}
					}
				}

				MenuGameOver.SetActive (true);
				startcountdown = false;
				if (PlayerPrefs.GetInt ("removeads") == 0) {
					adMobObject.GetComponent<AdsMobManager> ().ShowInterstitial ();
				
				}
				waringsound.Stop ();

			}	
		

		}
	}
	/// <summary>
	/// Collects frame time so that TIME drops by one after each full second of countdown.
	/// </summary>
	private float oneseconnds = 1f;



	public static int Score_temp;
	public static bool is_move_down;

	public static bool selectfree;
	public List<Levelinfo> listLevel;
	Levelinfo currentLevel;
	int poscurrentlevel;
	int score_on_current_level;//diem dat duoc tren tung level
	public static bool startnextlevel;
	int scorelastlevel;
	public static bool startcountdown = false;

	public AudioSource waringsound;
	public AudioSource addingsound;

	public GameObject adMobObject;

	//hieu ung cong diem cho nhung block con lai
	private bool startcheckmovedone;
	public static bool movedowndone;
	public static bool shownextlevel;
	public static bool isadding;
	private float timedelay = 0.3f;

	private bool completecurrentlevel;
	private int totalbonusScore;
	public static bool addingscore; //dang trang thai cho phep cong diem hay ko
	/// <summary>
	/// The bonus tally advances one second every 0.02 seconds, starting from bonusseconds = 1.
	/// </summary>
	private float timeaddbonus = 0.02f;
	private int bonusseconds = 1;

	//co lam thi reset map new game
	public GameObject griManager;
	GridManager _grimanager;
	public bool home;

	private void Awake(){
	}

	// Use this for initialization
	void Start ()
	{
		startcountdown = false;
		is_move_down = false;
		score = 0;
		Score_temp = 0;
		Score_text.text = score.ToString ();
		if (griManager != null) {
			_grimanager = griManager.GetComponent<GridManager> ();
		}

		addingscore = isadding = shownextlevel = movedowndone = false;
		FixedMultilScreen ();

		is_move_down = false;
		if (!selectfree) {

			isadding = false;
			shownextlevel = false;
			currentLevel = listLevel [poscurrentlevel];
			score_on_current_level = 0;
			scorelastlevel = 0;
			TIME = listLevel [poscurrentlevel].time;
			current_score_text.text = string.Format ("{0:D4}", score_on_current_level);
			require_score_text.text = listLevel [poscurrentlevel].requirescore.ToString ();

		}



	}

	/// <summary>
	/// Picks the orthographic camera size from the width/height ratio; for example, 1080x1920 gives
	/// 0.5625 and a size of 6.8. Ratios outside the listed ranges keep the current size.
	/// </summary>
	void FixedMultilScreen ()
	{
		//lam dep giao dien voi cac size manh ypad abc
		float tarSize = (float)Screen.width / Screen.height;

		if (tarSize < 0.58f) {
			Camera.main.orthographicSize = 6.8f;

		}

		if (tarSize > 0.58f && tarSize < 0.63f) {
			Camera.main.orthographicSize = 6.6f;
		}

		if (tarSize > 0.65f && tarSize < 0.68f) {
			Camera.main.orthographicSize = 6.5f;

		}


		if (tarSize > 0.7f) {
			Camera.main.orthographicSize = 6.13f;

		}
	}

	// Update is called once per frame
	void Update ()
	{

		if (!selectfree) {
			if (movedowndone) {
				FlyBonusScore.SetActive (true);
				completecurrentlevel = false;
				// Clearing completecurrentlevel stops FixedUpdate from setting movedowndone again
				// while the tally runs.
				isadding = true;
				if (addingscore) {
					// Counts bonusseconds up toward the remaining time. The label shows
					// bonusseconds times 10 and the clock shows the seconds still left, so the
					// time visibly drains into points.
					if (time - bonusseconds > 0) {
						if (!ButtonClick.offsound && !addingsound.isPlaying) {
							addingsound.Play ();
						}

						timeaddbonus -= Time.deltaTime;
						if (timeaddbonus <= 0) {
							timeaddbonus = 0.02f;
							bonusseconds += 1;
							score_bonus.text = "+" + (bonusseconds * 10).ToString ();
							minute_text.text = string.Format ("{0:D2}", (time - bonusseconds) / 60);
							seconds_text.text = string.Format ("{0:D2}", time - bonusseconds - ((time - bonusseconds) / 60) * 60);
						}
					} else {
						if (!ButtonClick.offsound) {
							addingsound.Stop ();
						}



						// Once the tally reaches the remaining time, it stops and selects the
						// bonus animation variant, depending on whether a top banner ad is
						// showing.
						movedowndone = false;
						addingscore = false;

						if ( AdsMobManager.isShowBannerTop) {
							FlyBonusScore.GetComponent<Animator> ().SetInteger ("admob", 1);
						} else {
							FlyBonusScore.GetComponent<Animator> ().SetInteger ("admob", 0);
						}



					}
				}
			}

			if (shownextlevel) {
				shownextlevel = false;
				ShowNextLevel ();
			}

			if (Time.timeScale == 0) {
				waringsound.Stop ();
			}

			//chuyen den level moi
			if (startnextlevel){

				// Destroys every active object with the board tags before resetting the grid, so
				// the new level starts from an empty board.
				GameObject[] bricks = GameObject.FindGameObjectsWithTag ("brick");
				GameObject[] gems = GameObject.FindGameObjectsWithTag ("gem1");
				GameObject[] tiles = GameObject.FindGameObjectsWithTag ("tile");
				GameObject[] jellies = GameObject.FindGameObjectsWithTag ("jelly");
				GameObject[] boxs = GameObject.FindGameObjectsWithTag ("box");


				for (int i = 0; i < bricks.Length; i++) {
					if (bricks [i].activeSelf) {
						Destroy (bricks [i]);
					}
				}

				for (int i = 0; i < gems.Length; i++) {
					if (gems [i].activeSelf) {
						Destroy (gems [i]);
					}
				}

				for (int i = 0; i < tiles.Length; i++) {
					if (tiles [i].activeSelf) {
						Destroy (tiles [i]);
					}
				}

				for (int i = 0; i < jellies.Length; i++) {
					if (jellies [i].activeSelf) {
						Destroy (jellies [i]);
					}
				}

				for (int i = 0; i < boxs.Length; i++) {
					if (boxs [i].activeSelf) {
						Destroy (boxs [i]);
					}
				}


				_grimanager.resetmap ();

				startnextlevel = false;				

				poscurrentlevel += 1;
				// Moves to the next entry of listLevel.
				currentLevel = listLevel [poscurrentlevel];
				startcountdown = true;
				score_on_current_level = 0;
				// Records the running total so that the Score setter measures only points earned
				// on the new level.
				scorelastlevel = Score;
				//default reset time
				TIME = currentLevel.time;
				current_score_text.text = string.Format ("{0:D4}", score_on_current_level);
				require_score_text.text = listLevel [poscurrentlevel].requirescore.ToString ();
		


				is_move_down = false;
				isadding = false;


			}
			

			if (startcountdown) {

				oneseconnds -= Time.deltaTime;


				if (oneseconnds <= 0) {
					oneseconnds = 1;
					TIME--;
				}
			}
		}
	}

	private void FixedUpdate ()
	{
		if (!selectfree) {
			// Completion is confirmed only when nothing is moving down and the grid reports no
			// pending match.
			if (completecurrentlevel && !is_move_down) {
				//neu khong co ai di chuyen thi
				if (!_grimanager.matched) {
					movedowndone = true;
				}

			}
		}
	}



	void ShowNextLevel ()
	{
		addingscore = isadding = shownextlevel = movedowndone = false;
	 
		startcheckmovedone = completecurrentlevel = false;
		timeaddbonus = 0.02f;
		bonusseconds = 1;
		// Writes the field directly instead of using the Score setter, so the completion check
		// does not run again. For example, 37 seconds left adds 370 points.
		score = Score + totalbonusScore * 10;
		Score_temp = score;
		Score_text.text = score.ToString ();
		// poscurrentlevel is zero-based, so the next level number shown is poscurrentlevel + 2.
		// Finishing index 19 shows the win menu instead.
		if (poscurrentlevel < 19) {

			nextlevel_text.text = "Level " + (poscurrentlevel + 2).ToString ();
			currentlevel_text.text = (poscurrentlevel + 2).ToString ();
			MenuNextLevel.SetActive (true);
			if (NoPossible != null) {
				if (NoPossible.activeSelf) {
					NoPossible.SetActive (false);
				}
			}
						

			startcountdown = false;

			waringsound.Stop ();

			if (PlayerPrefs.GetInt ("removeads") == 0) {
				adMobObject.GetComponent<AdsMobManager> ().ShowInterstitial ();
			}


		} else {
			//youwin


			youwinscore_text.text = Score_temp.ToString ();
			if (!MenuYouWin.activeSelf) {
				//xu li ranking
				for (int i = 0; i < 10; i++) {
					if (Score_temp == PlayerPrefs.GetInt ("rankm" + i.ToString ())) {
						break;
					} else {
						if (Score_temp > PlayerPrefs.GetInt ("rankm" + i.ToString ())) {
							List<int> listtemp = new List<int> ();
							for (int j = i; j < 9; j++) {
								listtemp.Add (PlayerPrefs.GetInt ("rankm" + j.ToString ()));
							}
							for (int k = i + 1; k < 10; k++) {
								PlayerPrefs.SetInt ("rankm" + k.ToString (), listtemp [k - i - 1]);
							}
							PlayerPrefs.SetInt ("rankm" + i.ToString (), Score_temp);
							break;
						}
					}
				}
			}

			MenuYouWin.SetActive (true);
			startcountdown = false;

			waringsound.Stop ();


		}
	}


}
