/*
 * Runs one level's goal panel, move and time counters, score stars and end-of-level menus for a
 * grid-based match game. Start counts the enabled goals in allrequire, places the counters, fills
 * up to three goal slots and pushes each goal's target through its countdown property so the
 * labels show it. During play the Score, MovesCountDown, TimesCountDown and per-goal properties
 * are written, each setter refreshing its label, and CheckLevelStatus chooses between a
 * bonus-score phase, LevelComplete, a one-time reward-video offer or LevelFailed. A start-of-level
 * gift box can turn up to two plain tiles on the GridManager grid into specials, but the flying
 * rewards wait until the "startplay" button sets startmovereward. The public statics endlevel and
 * totalstaroflevel are reset in Start and set again when the level ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
		public int targetScore;
		/// <summary>
		/// Stars earned this level, from 0 to 3; reset to 0 in Start and set only in LevelComplete.
		/// </summary>
		public static int totalstaroflevel;
		// Menu
		public GameObject menuComplete;
		public GameObject menuFailed;
		public GameObject menuPause;
		public GameObject menuStart;
		public GameObject menuMoves;
		public GameObject menuTimes;
		public GameObject menuRewardvideo;
		public GameObject menuNoConection;
		public GameObject menuLoadingVideo;
		public GameObject menuQuit;
		public GameObject menuRestart;
		public GameObject menuShopItem;
		/// <summary>
		/// Number of true entries in allrequire, counted once in Start; CheckLevelStatus compares
		/// finished goals against it, and SetStartLevelBegin fills slots only when it is 1, 2 or 3.
		/// </summary>
		private int totalrequire;
		/// <summary>
		/// One flag per goal kind, indexed 0 to 12 in the same order as totalrequireoption,
		/// allrequireimage, allrequiretxt and the countdown properties below.
		/// </summary>
		public bool[] allrequire = new bool[13];
		public static bool endlevel;
		public bool limitmove;
		public bool limittime;
		/// <summary>
		/// Backing value for MovesCountDown; it can go below zero, but the label only shows values
		/// of zero or more.
		/// </summary>
		private int totalmove;
		private int totaltime;
		private int score;
		public Text limitmovetxt;
		public Text limittimetxt;
		public Text scoretxt;
		public Text scorewintxt;
		public int score1Star;
		public int score2Star;
		public int score3Star;
		public GameObject starbar1;
		public GameObject starbar2;
		public GameObject starbar3;
		public GameObject[] ShowRequireMenu;
		public Image[] ShowRequireImage;
		public Text[] ShowRequireTxt;
		public Text[] optiontxt = new Text[3];
		public Image[] optionimage = new Image[3];
		public GameObject[] option = new GameObject[3];
		public Sprite[] allrequireimage = new Sprite[13];
		public Text currentleveltxt;
		/// <summary>
		/// Remaining amount per goal kind; CheckLevelStatus and LevelFailed treat a goal as done
		/// when its entry is zero or less.
		/// </summary>
		public int[] totalrequireoption = new int[13];
		/// <summary>
		/// Only entries for enabled goals are assigned, in SetStartLevelBegin, each pointing at one
		/// of the three optiontxt labels.
		/// </summary>
		private Text[] allrequiretxt = new Text[13];
		public GridManager _gridmanager;
		/// <summary>
		/// Set once every goal is met; it ends the CountDown1Second loop and blocks the Escape
		/// pause in Update.
		/// </summary>
		private bool completedlevel;
		public GameObject blackoverlay;
		/// <summary>
		/// Makes the reward-video offer appear only once per level; the next time moves or time run
		/// out, CheckLevelStatus goes to LevelFailed instead.
		/// </summary>
		private bool ishowmenureward;
		/// <summary>
		/// Set when the reward menu opens; CountDown1Second checks it every second and stops.
		/// </summary>
		public bool StopTimeCountDown;
		/// <summary>
		/// This class only sets bonusTime and bonusMoves, in CheckLevelStatus, to mark which extra
		/// the reward menu offers.
		/// </summary>
		public bool bonusTime;
		public bool bonusMoves;
		public Text RewardText;
		public GameObject[] ShowRequireMenuFailed = new GameObject[3];
		public Image[] ShowRequireImageFailed = new Image[3];
		public Text[] ShowRequireTxtFailed = new Text[3];
		/// <summary>
		/// One status icon per goal slot, filled by LevelFailed in ascending goal-index order, the
		/// same order SetStartLevelBegin uses for the slots.
		/// </summary>
		public Image[] requirestatus = new Image[3];
		public Sprite complete;
		public Sprite uncomplete;

		#region Start
		/// <summary>
		/// The order matters: totalrequire must be counted before SetStartLevelBegin branches on
		/// it, and SetStartLevelBegin must run before SetRequireOfLevel, because the countdown
		/// setters write to the allrequiretxt labels it assigns.
		/// </summary>
		void Start ()
		{
				for (int i=0; i<allrequire.Length; i++) {
						if (allrequire [i] == true) {
								totalrequire++;
						}
				}
				LevelManager.endlevel = false;
				LevelManager.totalstaroflevel = 0;
				// A single counter sits at x = -181; with both limits the two counters share the
				// row at x = -221 and x = -132.
				if (limitmove == true && limittime == false) {
						menuMoves.SetActive (true);
						menuMoves.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-181, 577);
				}
				if (limittime == true && limitmove == false) {
						menuTimes.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-181, 577);
						menuTimes.SetActive (true);
				}
				if (limitmove == true && limittime == true) {
						menuMoves.SetActive (true);
						menuTimes.SetActive (true);
						menuMoves.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-221, 577);
						menuTimes.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-132, 577);
				}
				SetStartLevelBegin ();
				SetRequireOfLevel ();
				currentleveltxt.text = "LEVEL " + GridManager.LEVEL_SELECTED.ToString ();
		}
		#endregion
		#region ShowmenuStart
		public GameObject loadingtp;
		/// <summary>
		/// Coroutine started by CloseStartReward: after 0.2 s it shows the overlay and start menu,
		/// and after another 0.3 s places the start gift box half a unit left of and above
		/// giftbox_image2, scaled by GridWidth / 15 (a 9-wide grid gives 0.6).
		/// </summary>
		public IEnumerator ShowmenuStart ()
		{
				yield return new WaitForSeconds (0.2f);
				blackoverlay.SetActive (true);
				menuStart.SetActive (true);
				yield return new WaitForSeconds (0.3f);
				giftboxstartlevel.transform.position = new Vector3 (giftbox_image2.transform.position.x - 0.5f, giftbox_image2.transform.position.y + 0.5f, 0f);
				giftboxstartlevel.transform.localScale = new Vector3 (_gridmanager.GridWidth / 15f, _gridmanager.GridWidth / 15f, 1f);
				giftboxstartlevel.GetComponent<DragonBones.UnityArmatureComponent> ().animation.Play ("bound");
				giftboxstartlevel.GetComponent<DragonBones.UnityArmatureComponent> ().animation.timeScale = 1.5f;
				yield return null;
		}
		#endregion
		#region SetStartLevelBegin
		/// <summary>
		/// Walks allrequire in index order and gives the first, second and third enabled goals to
		/// slots 0, 1 and 2, each at y = 577; x depends on the count: one goal at 185, two at 149
		/// and 218, three at 124, 185 and 245. For example, with goals 0 and 9 enabled, slot 0 gets
		/// the ice goal, slot 1 gets the fruit goal, allrequiretxt[0] becomes optiontxt[0] and
		/// allrequiretxt[9] becomes optiontxt[1]. Any other count leaves every slot hidden.
		/// </summary>
		private void SetStartLevelBegin ()
		{
				if (totalrequire == 1) {
						ShowRequireMenu [0].SetActive (true);
						ShowRequireMenuFailed [0].SetActive (true);
						for (int i=0; i<allrequire.Length; i++) {
								if (allrequire [i] == true) {
										option [0].SetActive (true);
										option [0].GetComponent<RectTransform> ().anchoredPosition = new Vector2 (185, 577);
										// This alias is what lets a later write to the goal's
										// countdown property update this slot's on-board label.
										allrequiretxt [i] = optiontxt [0];
										optionimage [0].sprite = allrequireimage [i];
										SetRequireText (i, 0);
										break;
								}
						}
				}
				if (totalrequire == 2) {
						ShowRequireMenu [0].SetActive (true);
						ShowRequireMenu [1].SetActive (true);
						ShowRequireMenuFailed [0].SetActive (true);
						ShowRequireMenuFailed [1].SetActive (true);
						// Counts how many enabled goals have been placed so far, which picks the
						// next slot.
						int checkfirst = 0;
						for (int i=0; i<allrequire.Length; i++) {
								if (allrequire [i] == true) {
										if (checkfirst == 0) {
												option [0].SetActive (true);
												option [0].GetComponent<RectTransform> ().anchoredPosition = new Vector2 (149, 577);
												allrequiretxt [i] = optiontxt [0];
												optionimage [0].sprite = allrequireimage [i];
												SetRequireText (i, 0);
												checkfirst++;
										} else if (checkfirst == 1) {
												option [1].SetActive (true);
												option [1].GetComponent<RectTransform> ().anchoredPosition = new Vector2 (218, 577);
												allrequiretxt [i] = optiontxt [1];
												optionimage [1].sprite = allrequireimage [i];
												SetRequireText (i, 1);
												break;
										}
								}
						}
				}
				if (totalrequire == 3) {
						ShowRequireMenu [0].SetActive (true);
						ShowRequireMenu [1].SetActive (true);
						ShowRequireMenu [2].SetActive (true);
						ShowRequireMenuFailed [0].SetActive (true);
						ShowRequireMenuFailed [1].SetActive (true);
						ShowRequireMenuFailed [2].SetActive (true);
						int checkfirst = 0;
						for (int i=0; i<allrequire.Length; i++) {
								if (allrequire [i] == true) {
										if (checkfirst == 0) {
												option [0].SetActive (true);
												option [0].GetComponent<RectTransform> ().anchoredPosition = new Vector2 (124, 577);
												allrequiretxt [i] = optiontxt [0];
												optionimage [0].sprite = allrequireimage [i];
												SetRequireText (i, 0);
												checkfirst++;
										} else if (checkfirst == 1) {
												option [1].SetActive (true);
												option [1].GetComponent<RectTransform> ().anchoredPosition = new Vector2 (185, 577);
												allrequiretxt [i] = optiontxt [1];
												optionimage [1].sprite = allrequireimage [i];
												SetRequireText (i, 1);
												checkfirst++;
										} else if (checkfirst == 2) {
												option [2].SetActive (true);
												option [2].GetComponent<RectTransform> ().anchoredPosition = new Vector2 (245, 577);
												allrequiretxt [i] = optiontxt [2];
												optionimage [2].sprite = allrequireimage [i];
												SetRequireText (i, 2);
												checkfirst++;
												break;
										}
								}
						}
				}
		}

		/// <summary>
		/// Writes the same sprite and sentence to the start-menu row and the failed-menu row at
		/// slot posrequire. The wording depends on the goal index: 0 to 2 and 11 say "Clear", 3 to
		/// 8 "Get", 9 "Bring down", 10 "Solve" and 12 "Break". For example, i = 4 with 20 remaining
		/// gives "Get  20  this candy". An index above 12 writes nothing.
		/// </summary>
		private void SetRequireText (int i, int posrequire)
		{
				if (i <= 2) {
						var requireimage = allrequireimage [i];
						ShowRequireImageFailed [posrequire].sprite = requireimage;
						ShowRequireImage [posrequire].sprite = requireimage;
						var requiretext = "Clear " + totalrequireoption [i].ToString () + " this block";
						ShowRequireTxtFailed [posrequire].text = requiretext;
						ShowRequireTxt [posrequire].text = requiretext;
				} else if (i <= 8) {
						var requireimage = allrequireimage [i];
						ShowRequireImageFailed [posrequire].sprite = requireimage;
						ShowRequireImage [posrequire].sprite = requireimage;
						var requiretext = "Get  " + totalrequireoption [i].ToString () + "  this candy";
						ShowRequireTxtFailed [posrequire].text = requiretext;
						ShowRequireTxt [posrequire].text = requiretext;
				} else if (i == 9) {
						var requireimage = allrequireimage [i];
						ShowRequireImageFailed [posrequire].sprite = requireimage;
						ShowRequireImage [posrequire].sprite = requireimage;
						var requiretext = "Bring down  " + totalrequireoption [i].ToString () + "  this fruit";
						ShowRequireTxtFailed [posrequire].text = requiretext;
						ShowRequireTxt [posrequire].text = requiretext;
				} else if (i == 10) {
						var requireimage = allrequireimage [i];
						ShowRequireImageFailed [posrequire].sprite = requireimage;
						ShowRequireImage [posrequire].sprite = requireimage;
						var requiretext = "Solve  " + totalrequireoption [i].ToString () + "  puzzle";
						ShowRequireTxtFailed [posrequire].text = requiretext;
						ShowRequireTxt [posrequire].text = requiretext;
				} else if (i == 11) {
						var requireimage = allrequireimage [i];
						ShowRequireImageFailed [posrequire].sprite = requireimage;
						ShowRequireImage [posrequire].sprite = requireimage;
						var requiretext = "Clear  " + totalrequireoption [i].ToString () + "  this block";
						ShowRequireTxtFailed [posrequire].text = requiretext;
						ShowRequireTxt [posrequire].text = requiretext;
				} else if (i == 12) {
						var requireimage = allrequireimage [i];
						ShowRequireImageFailed [posrequire].sprite = requireimage;
						ShowRequireImage [posrequire].sprite = requireimage;
						var requiretext = "Break  " + totalrequireoption [i].ToString () + "  cage";
						ShowRequireTxtFailed [posrequire].text = requiretext;
						ShowRequireTxt [posrequire].text = requiretext;
				}
		}

		/// <summary>
		/// Passes each enabled goal's current target back through its own property; the value does
		/// not change, but the setter writes it into the slot label. Disabled goals are skipped,
		/// since their allrequiretxt entry stays unassigned.
		/// </summary>
		private void SetRequireOfLevel ()
		{
				for (int j=0; j<13; j++) {
						if (allrequire [j] == true) {
								switch (j) {
								case 0:
										IceBlockCountDown = totalrequireoption [j];
										break;
								case 1:
										WoodBlockCountDown = totalrequireoption [j];
										break;
								case 2:
										SpiderBlockCountDown = totalrequireoption [j];
										break;
								case 3:
										Jewel1Countdown = totalrequireoption [j];
										break;
								case 4:
										Jewel2Countdown = totalrequireoption [j];
										break;
								case 5:
										Jewel3Countdown = totalrequireoption [j];
										break;
								case 6:
										Jewel4Countdown = totalrequireoption [j];
										break;
								case 7:
										Jewel5Countdown = totalrequireoption [j];
										break;
								case 8:
										Jewel6Countdown = totalrequireoption [j];
										break;
								case 9:
										FruitsCountdown = totalrequireoption [j];
										break;
								case 10:
										PuzzleCountdown = totalrequireoption [j];
										break;
								case 11:
										BoxJewelCountdown = totalrequireoption [j];
										break;
								case 12:
										AnimalCountdown = totalrequireoption [j];
										break;
								}
						}
				}
		}
		
		#endregion
		#region MenuStartButton
		/// <summary>
		/// Does not deactivate the menu; it sets the Animator "state" to 1 and leaves the closing
		/// to that animation. The overlay is hidden even if the menu was already inactive.
		/// </summary>
		public void HideMenu (GameObject menugameobject)
		{
				blackoverlay.SetActive (false);
				if (menugameobject.activeSelf == true) {
						menugameobject.GetComponent<Animator> ().SetInteger ("state", 1);
				}
		}
		
		public void ShowMenu (GameObject menugameobject)
		{
				blackoverlay.SetActive (true);
				if (menugameobject.activeSelf == false) {
						menugameobject.SetActive (true);
				}
		}
		#endregion
		#region LevelFailed
		public GameObject GoogleAdsGameobject;

		/// <summary>
		/// Shows an interstitial only when the ad component reports a loaded ad, then marks the
		/// level ended and sets each enabled goal's status icon to complete or uncomplete by
		/// whether its remaining count reached zero or less.
		/// </summary>
		public void LevelFailed ()
		{
				if (GoogleAdsGameobject.GetComponent<GoogleMobileAdsDemoScript> ().FullBannerLoaded == true) {
						GoogleAdsGameobject.GetComponent<GoogleMobileAdsDemoScript> ().ShowInterstitial ();
				}
				LevelManager.endlevel = true;
				menuFailed.SetActive (true);
				blackoverlay.SetActive (true);
				int currentStatus = 0;
				for (int i=0; i<allrequire.Length; i++) {
						if (allrequire [i] == true) {
								if (totalrequireoption [i] <= 0) {
										requirestatus [currentStatus].sprite = complete;
								} else {
										requirestatus [currentStatus].sprite = uncomplete;
								}
								currentStatus++;
						}
				}
		}
		#endregion
		#region LevelComplete

		/// <summary>
		/// Stars are checked from the highest threshold down. For example, with thresholds 1000,
		/// 2000 and 3000, a score of 2500 gives 2 stars. A score below score1Star leaves
		/// totalstaroflevel at the 0 set in Start.
		/// </summary>
		public void LevelComplete ()
		{
				if (GoogleAdsGameobject.GetComponent<GoogleMobileAdsDemoScript> ().FullBannerLoaded == true) {
						GoogleAdsGameobject.GetComponent<GoogleMobileAdsDemoScript> ().ShowInterstitial ();
				}
				menuComplete.SetActive (true);
				blackoverlay.SetActive (true);
				scorewintxt.text = score.ToString ();
				LevelManager.endlevel = true;
				if (score >= score3Star) {
						totalstaroflevel = 3;
				} else if (score >= score2Star) {
						totalstaroflevel = 2;
				} else if (score >= score1Star) {
						totalstaroflevel = 1;
				}
				// An "activelevel" value of 0 for the next level means it is not unlocked yet.
				// Only then is the map told to unlock it, with a 1-in-5 chance (Random.Range over
				// the ints 0 to 4) of showing the gift box.
				if (PlayerPrefs.GetInt ("activelevel" + (GridManager.LEVEL_SELECTED + 1).ToString ()) == 0) {
						MapManager.unlocknewlevel = true;
						if (Random.Range (0, 5) == 0) {
								giftbox_image.SetActive (true);
								giftbox.SetActive (true);
								// Only grid widths 8 and 9 have a set gift-box position; other
								// widths keep the box where it is.
								if (_gridmanager.GridWidth == 8) {
										giftbox.transform.position = new Vector3 (2.08f, -0.1f, 0f);
								} else if (_gridmanager.GridWidth == 9) {
										giftbox.transform.position = new Vector3 (2.39f, -0.1f, 0f);
								}
								// The scale follows the grid width: width 8 gives 0.8.
								giftbox.transform.localScale = new Vector3 (_gridmanager.GridWidth / 10f, _gridmanager.GridWidth / 10f, 1f);
								giftbox.GetComponent<DragonBones.UnityArmatureComponent> ().animation.Play ("bound");
								giftbox.GetComponent<DragonBones.UnityArmatureComponent> ().animation.timeScale = 1.5f;
						}
				}
				PlayerPrefs.SetInt ("activelevel" + (GridManager.LEVEL_SELECTED + 1).ToString (), 1);
				// Saves the better of this run's stars and the stars already stored for this
				// level, so replaying can never lower the record.
				PlayerPrefs.SetInt ("totalstar" + GridManager.LEVEL_SELECTED.ToString (), Mathf.Max (totalstaroflevel, PlayerPrefs.GetInt ("totalstar" + GridManager.LEVEL_SELECTED.ToString ())));
				// The increment happens after the keys for the finished level are written; the
				// "replay" button takes it back when menuComplete is showing.
				GridManager.LEVEL_SELECTED++;
				SaveAndLoadGame.SaveGameData ();
		}
		#endregion
		#region Reward start level
		public GameObject giftbox;
		public GameObject giftbox_image;
		public GameObject giftboxstartlevel;
		public GameObject giftbox_image2;
		public GameObject particleopenbox;
		public GameObject item_reward1;
		public GameObject item_reward2;
		public Sprite[] special_fruits = new Sprite[4];
		/// <summary>
		/// Gate for MoveRewardToDestination, set true only by the "startplay" button, so reward
		/// items stay in place while the start menu is up.
		/// </summary>
		bool startmovereward;

		/// <summary>
		/// The same start gift box is scaled by GridWidth / 10 here, but by GridWidth / 15 when
		/// ShowmenuStart places it.
		/// </summary>
		public IEnumerator RewardStartLevel ()
		{
				yield return new WaitForSeconds (0.4f);
				giftboxstartlevel.SetActive (true);
				giftboxstartlevel.transform.localScale = new Vector3 (_gridmanager.GridWidth / 10f, _gridmanager.GridWidth / 10f, 1f);
				giftboxstartlevel.GetComponent<DragonBones.UnityArmatureComponent> ().animation.Play ("bound");
				giftboxstartlevel.GetComponent<DragonBones.UnityArmatureComponent> ().animation.timeScale = 1.5f;
				yield return null;
		}

		/// <summary>
		/// Plays the box's "explore" animation once, then after 0.7 s picks the reward:
		/// Random.Range(0, 3) gives 0, 1 or 2, so two times in three one special tile is granted
		/// and otherwise two. The candidate tiles are those with TileType 0 to 5 and no special.
		/// Each reward type 0 to 3 picks both its sprite from special_fruits and the special that
		/// MoveRewardToDestination applies.
		/// </summary>
		public IEnumerator ClickGiftBoxReward ()
		{
				giftboxstartlevel.GetComponent<DragonBones.UnityArmatureComponent> ().animation.Play ("explore", 1);
				giftbox_image2.SetActive (false);
				yield return new WaitForSeconds (0.5f);
				particleopenbox.SetActive (true);
				yield return new WaitForSeconds (0.2f);
				int randomreward = Random.Range (0, 3);
				if (randomreward == 0 || randomreward == 1) {
						item_reward1.SetActive (true);
						item_reward1.transform.position = new Vector3 (giftboxstartlevel.transform.position.x, giftboxstartlevel.transform.position.y + 0.8f, 0f);
						int type = Random.Range (0, 4);
						item_reward1.GetComponent<SpriteRenderer> ().sprite = special_fruits [type];
						List<GridManager.XY> SelectPositionTile = new List<GridManager.XY> ();
						for (int i = 0; i < _gridmanager.GridWidth; i++) {
								for (int j = 0; j < _gridmanager.GridHeight; j++) {
										if (_gridmanager.Grid [i, j].TileType >= 0 && _gridmanager.Grid [i, j].TileType <= 5 && _gridmanager.Grid [i, j].special == GridManager.Special.None) {
												SelectPositionTile.Add (new GridManager.XY (i, j));
										}
								}
						}
						int randposition = Random.Range (0, SelectPositionTile.Count);
						StartCoroutine (MoveRewardToDestination (SelectPositionTile [randposition].X, SelectPositionTile [randposition].Y, item_reward1, type));
				} else {
						item_reward1.SetActive (true);
						item_reward1.transform.position = new Vector3 (giftboxstartlevel.transform.position.x + 0.5f, giftboxstartlevel.transform.position.y + 0.9f, 0f);
						int type = Random.Range (0, 4);
						item_reward1.GetComponent<SpriteRenderer> ().sprite = special_fruits [type];
						List<GridManager.XY> SelectPositionTile = new List<GridManager.XY> ();
						for (int i = 0; i < _gridmanager.GridWidth; i++) {
								for (int j = 0; j < _gridmanager.GridHeight; j++) {
										if (_gridmanager.Grid [i, j].TileType >= 0 && _gridmanager.Grid [i, j].TileType <= 5 && _gridmanager.Grid [i, j].special == GridManager.Special.None) {
												SelectPositionTile.Add (new GridManager.XY (i, j));
										}
								}
						}
						int randposition = Random.Range (0, SelectPositionTile.Count);
						StartCoroutine (MoveRewardToDestination (SelectPositionTile [randposition].X, SelectPositionTile [randposition].Y, item_reward1, type));
						// Removing the first pick makes sure the second reward lands on a
						// different tile.
						SelectPositionTile.RemoveAt (randposition);

						item_reward2.SetActive (true);
						item_reward2.transform.position = new Vector3 (giftboxstartlevel.transform.position.x - 0.5f, giftboxstartlevel.transform.position.y + 0.9f, 0f);
						int secondrandposition = Random.Range (0, SelectPositionTile.Count);
						int sectype = Random.Range (0, 4);
						item_reward2.GetComponent<SpriteRenderer> ().sprite = special_fruits [sectype];
						StartCoroutine (MoveRewardToDestination (SelectPositionTile [secondrandposition].X, SelectPositionTile [secondrandposition].Y, item_reward2, sectype));
				}
				// The ad check comes after the rewards are started, so the coroutines it launched
				// go on while the interstitial shows.
				if (GoogleAdsGameobject.GetComponent<GoogleMobileAdsDemoScript> ().FullBannerLoaded == true) {
						GoogleAdsGameobject.GetComponent<GoogleMobileAdsDemoScript> ().ShowInterstitial ();
				}
		}

		public void ClickGiftBoxStartLevel ()
		{
				StartCoroutine (ClickGiftBoxReward ());
		}

		/// <summary>
		/// Closes the gift box and moves on to the start menu through ShowmenuStart.
		/// </summary>
		public void CloseStartReward ()
		{
				giftboxstartlevel.SetActive (false);
				giftbox_image2.SetActive (false);
				StartCoroutine (ShowmenuStart ());
		}

		/// <summary>
		/// Waits until startmovereward is set, then 0.1 s more, hides the gift box and flies the
		/// item at 4 units per second toward the cell's world position (grid x, y minus the
		/// Fixcenter offsets). It snaps to that position once within 0.15 units, turns the tile
		/// into a special, spawns a pooled particle there and hides the item.
		/// </summary>
		IEnumerator MoveRewardToDestination (int x, int y, GameObject _thisobject, int specialtype)
		{
				while (startmovereward == false) {
						yield return null;
				}
				yield return new WaitForSeconds (0.1f);
				giftboxstartlevel.SetActive (false);
				Vector3 _destination = new Vector3 (x - GridManager.Fixcenter_x, y - GridManager.Fixcenter_y, 0f);
				while (Vector2.Distance (_thisobject.transform.position, _destination) > 0.15f) {
						_thisobject.transform.position = Vector3.MoveTowards (_thisobject.transform.position, _destination, 4f * Time.deltaTime);
						yield return null;
				}
				_thisobject.transform.position = _destination;

				// Type 0 becomes Horizontal, 1 Vertical, 2 CrossLR and 3 LeftRightHorVer. Each one
				// also sets pre_blow_up and swaps the tile's sprite for the matching one on its
				// TileControl.
				if (specialtype == 0) {
						_gridmanager.Grid [x, y].special = GridManager.Special.Horizontal;
						_gridmanager.Grid [x, y].pre_blow_up = true;
						_gridmanager.Grid [x, y].GO.GetComponentInChildren<SpriteRenderer> ().sprite = _gridmanager.Grid [x, y].TileControl._horizontal;
				} else if (specialtype == 1) {
						_gridmanager.Grid [x, y].special = GridManager.Special.Vertical;
						_gridmanager.Grid [x, y].pre_blow_up = true;
						_gridmanager.Grid [x, y].GO.GetComponentInChildren<SpriteRenderer> ().sprite = _gridmanager.Grid [x, y].TileControl._vertical;
				} else if (specialtype == 2) {
						_gridmanager.Grid [x, y].special = GridManager.Special.CrossLR;
						_gridmanager.Grid [x, y].pre_blow_up = true;
						_gridmanager.Grid [x, y].GO.GetComponentInChildren<SpriteRenderer> ().sprite = _gridmanager.Grid [x, y].TileControl._CrossLR;
				} else if (specialtype == 3) {
						_gridmanager.Grid [x, y].special = GridManager.Special.LeftRightHorVer;
						_gridmanager.Grid [x, y].pre_blow_up = true;
						_gridmanager.Grid [x, y].GO.GetComponentInChildren<SpriteRenderer> ().sprite = _gridmanager.Grid [x, y].TileControl._LeftRightHorVer;
				}
				SimplePool.Spawn (_gridmanager.particlefruit, new Vector3 (x - GridManager.Fixcenter_x, y - GridManager.Fixcenter_y, 0f), Quaternion.identity);
				_thisobject.SetActive (false);
				yield return null;
		}

		#endregion
		#region CheckLevelStatus
		/// <summary>
		/// Set by "startplay"; both the pause button and the Escape key need it before they will
		/// pause.
		/// </summary>
		private bool isplayinglevel;

		/// <summary>
		/// Decides the level's outcome. If the active limit still has a counter of zero or more and
		/// every enabled goal is met, the level either completes at once (no moves or time left) or
		/// enters GridManager's bonus-score phase with leftover moves or time. Otherwise, once a
		/// limit counter is at zero or less, the first time shows the reward offer and any later
		/// time calls LevelFailed.
		/// </summary>
		public void CheckLevelStatus ()
		{
				int totaldone = 0;
				// Because && binds tighter than ||, this is three cases: moves only, time only, or
				// both with neither counter negative. With no limit set at all, the goal check is
				// skipped.
				if (limitmove == true && limittime == false && totalmove >= 0 || limitmove == false && limittime == true && totaltime >= 0 || limitmove == true && limittime == true && totalmove >= 0 && totaltime >= 0) {
						for (int i=0; i<allrequire.Length; i++) {
								if (allrequire [i] == true && totalrequireoption [i] <= 0) {
										totaldone++;
								}
						}
						if (totaldone == totalrequire) {
								completedlevel = true;
								// When both limits are on, the move branches are tested first, so
								// the remaining moves decide between finishing now and the bonus
								// phase.
								if (limitmove == true && totalmove == 0) {
										LevelComplete ();
										return;
								} else if (limitmove == true && totalmove > 0) {
										settinggameobject.SetActive (false);
										pausebutton.interactable = false;
										GridManager.LevelDone = true;
										StartCoroutine (_gridmanager.AddLevelCompleteBonusScore ());
										return;
								} else if (limittime == true && totaltime <= 0) {
										LevelComplete ();
										return;
								} else if (limittime == true && totaltime > 0) {
										// Only the time path sets addbonusscore, which keeps
										// TimesCountDown's setter from calling back into this
										// method while the bonus phase runs.
										addbonusscore = true;
										settinggameobject.SetActive (false);
										pausebutton.interactable = false;
										GridManager.LevelDone = true;
										StartCoroutine (_gridmanager.AddLevelCompleteBonusScore ());
										return;
								}
						}
				}
				// failed
				if (limitmove == true && totalmove <= 0 || limittime == true && totaltime <= 0) {
						if (ishowmenureward == false) {
								// If both limits run out together, both flags get set and the
								// later assignment leaves the text at "Free +20 seconds".
								if (limitmove == true && limittime == false || limitmove == true && limittime == true && totalmove <= 0) {
										bonusMoves = true;
										RewardText.text = "Free +3 moves";
								}
								if (limitmove == false && limittime == true || limitmove == true && limittime == true && totaltime <= 0) {
										bonusTime = true;
										RewardText.text = "Free +20 seconds";
	                                    _gridmanager.SetDefaultState();
								}
								// The same GameManager flag is set when the quit and restart
								// dialogs open and cleared when they are cancelled.
								GameManager.isadding = true;
								StopTimeCountDown = true;
								ShowMenu (menuRewardvideo);
								ishowmenureward = true;
						} else {

								// LevelFailed is called only when GridManager's matched flag is
								// false; otherwise this call does nothing.
								if (_gridmanager.matched == false) {
										LevelFailed ();
								}
						}
				}
		}
		#endregion
		#region Getter and Setter
		/// <summary>
		/// Unlike TimesCountDown, this setter never calls CheckLevelStatus itself. A negative value
		/// is stored but the label keeps its last shown number.
		/// </summary>
		public int MovesCountDown {
				get {
						return totalmove;
				}
				set {
						totalmove = value;
						if (totalmove >= 0) {
								limitmovetxt.text = totalmove.ToString ();
						}
				}
		}

		/// <summary>
		/// When time reaches zero or less, the setter checks the level status itself, unless
		/// GameManager.is_move_down is true or the bonus phase has started.
		/// </summary>
		public int TimesCountDown {
				get {
						return totaltime;
				}
				set {
						totaltime = value;
						if (totaltime >= 0) {
								limittimetxt.text = totaltime.ToString ();
						}
						if (totaltime <= 0 && GameManager.is_move_down == false && addbonusscore == false) {
								CheckLevelStatus ();
						}
				}
		}

		/// <summary>
		/// Each goal property from here to AnimalCountdown reads and writes its own fixed
		/// totalrequireoption index and shows values of zero or more on the alias set up in
		/// SetStartLevelBegin.
		/// </summary>
		public int IceBlockCountDown {
				get {
						return totalrequireoption [0];
				}
				set {
						totalrequireoption [0] = value;
						if (totalrequireoption [0] >= 0) {
								allrequiretxt [0].text = totalrequireoption [0].ToString ();
						}
				}
		}

		public int WoodBlockCountDown {
				get {
						return totalrequireoption [1];
				}
				set {
						totalrequireoption [1] = value;
						if (totalrequireoption [1] >= 0) {
								allrequiretxt [1].text = totalrequireoption [1].ToString ();
						}
				}
		}

		public int SpiderBlockCountDown {
				get {
						return totalrequireoption [2];
				}
				set {
						totalrequireoption [2] = value;
						if (totalrequireoption [2] >= 0) {
								allrequiretxt [2].text = totalrequireoption [2].ToString ();
						}
				}
		}

		public int Jewel1Countdown {
				get {
						return totalrequireoption [3];
				}
				set {
						totalrequireoption [3] = value;
						if (totalrequireoption [3] >= 0) {
								allrequiretxt [3].text = totalrequireoption [3].ToString ();
						}
				}
		}

		public int Jewel2Countdown {
				get {
						return totalrequireoption [4];
				}
				set {
						totalrequireoption [4] = value;
						if (totalrequireoption [4] >= 0) {
								allrequiretxt [4].text = totalrequireoption [4].ToString ();
						}
				}
		}

		public int Jewel3Countdown {
				get {
						return totalrequireoption [5];
				}
				set {
						totalrequireoption [5] = value;
						if (totalrequireoption [5] >= 0) {
								allrequiretxt [5].text = totalrequireoption [5].ToString ();
						}
				}
		}

		public int Jewel4Countdown {
				get {
						return totalrequireoption [6];
				}
				set {
						totalrequireoption [6] = value;
						if (totalrequireoption [6] >= 0) {
								allrequiretxt [6].text = totalrequireoption [6].ToString ();
						}
				}
		}

		public int Jewel5Countdown {
				get {
						return totalrequireoption [7];
				}
				set {
						totalrequireoption [7] = value;
						if (totalrequireoption [7] >= 0) {
								allrequiretxt [7].text = totalrequireoption [7].ToString ();
						}
				}
		}

		public int Jewel6Countdown {
				get {
						return totalrequireoption [8];
				}
				set {
						totalrequireoption [8] = value;
						if (totalrequireoption [8] >= 0) {
								allrequiretxt [8].text = totalrequireoption [8].ToString ();
						}
				}
		}

		public int FruitsCountdown {
				get {
						return totalrequireoption [9];
				}
				set {
						totalrequireoption [9] = value;
						if (totalrequireoption [9] >= 0) {
								allrequiretxt [9].text = totalrequireoption [9].ToString ();
						}
				}
		}

		public int PuzzleCountdown {
				get {
						return totalrequireoption [10];
				}
				set {
						totalrequireoption [10] = value;
						if (totalrequireoption [10] >= 0) {
								allrequiretxt [10].text = totalrequireoption [10].ToString ();
						}
				}
		}

		public int BoxJewelCountdown {
				get {
						return totalrequireoption [11];
				}
				set {
						totalrequireoption [11] = value;
						if (totalrequireoption [11] >= 0) {
								allrequiretxt [11].text = totalrequireoption [11].ToString ();
						}
				}
		}

		public int AnimalCountdown {
				get {
						return totalrequireoption [12];
				}
				set {
						totalrequireoption [12] = value;
						if (totalrequireoption [12] >= 0) {
								allrequiretxt [12].text = totalrequireoption [12].ToString ();
						}
				}
		}

		/// <summary>
		/// The star bars are only ever turned on here, never off, so once the score passes a
		/// threshold the bar stays lit for the rest of the level.
		/// </summary>
		public int Score {
				get {
						return score;
				}
				set {
						score = value;
						scoretxt.text = score.ToString ();
						if (score >= score1Star) {
								starbar1.SetActive (true);
						}
						if (score >= score2Star) {
								starbar2.SetActive (true);
						}
						if (score >= score3Star) {
								starbar3.SetActive (true);
						}
				}
		}

		#endregion
		#region ButtonEvent
		public GameObject settinggameobject;
		/// <summary>
		/// Set when the time-limited bonus phase starts; TimesCountDown reads it to skip status
		/// checks after that.
		/// </summary>
		private bool addbonusscore;
		public Button pausebutton;

		/// <summary>
		/// Handles UI buttons by the name they pass. "back" and "win" set the loading target to
		/// scene 2 and play the loading transition, "replay" reloads the current scene, and
		/// "continues" resumes from pause. The other names start play, pause, or open and cancel
		/// the quit and restart dialogs.
		/// </summary>
		public void ButtonclickEvent (string eventname)
		{
				if (eventname == "back") {
						// Resets timeScale because "back" can be pressed from the pause menu,
						// where it was set to 0.
						Time.timeScale = 1;
						Loading.scenenumber = 2;
						loadingtp.SetActive (true);
						loadingtp.GetComponent<Animator> ().SetBool ("show", true);
				} else if (eventname == "win") {
						Loading.scenenumber = 2;
						loadingtp.SetActive (true);
						loadingtp.GetComponent<Animator> ().SetBool ("show", true);
				} else if (eventname == "replay") {
						// Undoes LevelComplete's increment of LEVEL_SELECTED, so the level just
						// won is the one that reloads.
						if (menuComplete.activeSelf == true) {
								GridManager.LEVEL_SELECTED--;
						}
						Time.timeScale = 1;
						Loading.scenenumber = Application.loadedLevel;
						loadingtp.SetActive (true);
						loadingtp.GetComponent<Animator> ().SetBool ("show", true);
				} else if (eventname == "continues") {
						menuPause.SetActive (false);
						blackoverlay.SetActive (false);
						Time.timeScale = 1;
				}

				if (eventname == "startplay") {
						giftboxstartlevel.SetActive (false);
						// Releases any MoveRewardToDestination coroutines waiting on the gift-box
						// rewards.
						startmovereward = true;
						isplayinglevel = true;
						// The time countdown begins here and not in Start, so the clock does not
						// run while the start menu is open.
						if (limittime == true) {
								StartCoroutine (CountDown1Second ());
						}
						GameManager.is_move_down = false;
						menuStart.GetComponent<Animator> ().SetInteger ("state", 1);
						blackoverlay.SetActive (false);
				}

				// Pauses only when play has begun and the pause menu is not already open;
				// timeScale 0 also suspends the countdown's WaitForSeconds.
				if (eventname == "pause" && menuPause.activeSelf == false && isplayinglevel == true) {
						menuPause.SetActive (true);
						blackoverlay.SetActive (true);
						Time.timeScale = 0;
				}

				// QUIT
				if (eventname == "quit") {
						// Quitting replaces the pause menu with the quit dialog, so the timeScale
						// of 0 set by pausing is undone.
						Time.timeScale = 1;
						menuPause.SetActive (false);
						GameManager.isadding = true;
						ShowMenu (menuQuit);
				} else if (eventname == "cancerquit") {
						HideMenu (menuQuit);
						GameManager.isadding = false;
				}


				// RESTART
				if (eventname == "restart") {
						Time.timeScale = 1;
						menuPause.SetActive (false);
						GameManager.isadding = true;
						ShowMenu (menuRestart);
				} else if (eventname == "cancerrestart") {
						HideMenu (menuRestart);
						GameManager.isadding = false;
				}
		}
		#endregion
		#region Update
		/// <summary>
		/// Escape pauses the game only during play before the goals are met, and only while none of
		/// the listed menus is open.
		/// </summary>
		void Update ()
		{
				if (Input.GetKeyDown (KeyCode.Escape)) {
						if (isplayinglevel == true && completedlevel == false && menuPause.activeSelf == false && menuNoConection.activeSelf == false && menuRewardvideo.activeSelf == false && menuComplete.activeSelf == false && menuFailed.activeSelf == false && menuLoadingVideo.activeSelf == false && menuStart.activeSelf == false && menuQuit.activeSelf == false && menuRestart.activeSelf == false && menuShopItem.activeSelf == false) {
								menuPause.SetActive (true);
								blackoverlay.SetActive (true);
								Time.timeScale = 0;
						}
				}
		}
		#endregion
		#region CountDown1Second

		/// <summary>
		/// Counts down once per second through TimesCountDown, so the label and the zero check run
		/// on each tick. For example, 3 goes to 2, 1 and 0, and at 0 the setter calls
		/// CheckLevelStatus and the loop ends. The loop also stops when the level is completed or
		/// StopTimeCountDown is set.
		/// </summary>
		IEnumerator CountDown1Second ()
		{
				while (totaltime >= 1 && completedlevel == false && StopTimeCountDown == false) {
						yield return new WaitForSeconds (1);
						TimesCountDown--;
				}

				yield return null;
		}

		/// <summary>
		/// Restarts the countdown; since this class never clears StopTimeCountDown, it must be
		/// false before this call or the loop ends at once.
		/// </summary>
		public void ContinuesCountDownTime ()
		{
				StartCoroutine (CountDown1Second ());
		}
		#endregion
}
