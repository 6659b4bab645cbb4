/*
 * Routes every UI button of the home screen and of gameplay through one string-keyed handler, and
 * each frame handles the Escape key and keeps background music playing. ClickString shows or hides
 * panels and switches between free and marathon modes through static flags on GameManager. It
 * changes scenes by storing a target in Loading.scenenumber before loading build index 3. Music
 * and sound on/off live in static flags mirrored to PlayerPrefs: Start reads them, the toggle
 * buttons write them and SaveMusicVolume writes them before quitting. Quitting a game inserts the
 * score into one of two saved top-ten tables, which Start displays on the home screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ButtonClick : MonoBehaviour
{
    /// <summary>
    /// True on the home-screen instance. Start then destroys gem objects and fills the rank tables,
    /// and Escape steps back through the home dialogs instead of toggling pause.
    /// </summary>
    public bool home;
    public GameObject menuPause;
    public GameObject menuRestart;
    public GameObject menuExit;
    public GameObject menuRank;
    public GameObject menuRate;
    public GameObject menuSelect;
    public GameObject menuMoreGame;
    public GameObject circleloading;

    public GameObject install_button;

    public GameObject DialogPuchaser;

    public GameObject menuNextLevel; //end level dialog
    public GameObject off_music;
    public GameObject off_sound;
    public GameObject rankfree;
    public GameObject rankmarathon;
    public Button tabfree;
    public Button tabmarathon;
    /// <summary>
    /// Shared by every instance and scene; true means muted. Start loads them from PlayerPrefs keys
    /// where 1 means off.
    /// </summary>
    public static bool offmusic;
    public static bool offsound;
    /// <summary>
    /// Both arrays need at least ten Text entries, because Start writes indices 0 to 9 when home is
    /// set.
    /// </summary>
    public Text[] rank_score;
    public Text[] rank_score_marathon;
    /// <summary>
    /// The track currently in use. Start picks it at random from bg1, bg2 and bg3, and Update picks
    /// again whenever it stops.
    /// </summary>
    AudioSource Bg_music;
    public AudioSource bg1;
    public AudioSource bg2;
    public AudioSource bg3;
    bool autoclose = false;
    /// <summary>
    /// Each branch is an independent if keyed on the button's string, so an unknown name does
    /// nothing and only the matching block runs.
    /// </summary>
    public void ClickString(string clickname)
    {
        if (clickname == "okdialog")
        {
            DialogPuchaser.SetActive(false);
        }
        if (clickname == "moregame")
        {
            // When JsonParse reports an app to advertise, the in-game panel opens with its spinner
            // and with the install button hidden; otherwise the store page opens directly.
            if (JsonParse.nonewapp == false)
            {
                menuMoreGame.SetActive(true);
                circleloading.SetActive(true);
                install_button.SetActive(false);
            }
            else
            {
                Application.OpenURL("market://details?id=com.puzzle.JewelsDeluxe.Match_3");
            }
        }
        if (clickname == "clickothergame")
        {
            // Ignored until JsonParse has finished loading the advertised image, so a click during
            // loading leaves the panel open.
            if (JsonParse.loaded_image == true)
            {
                Debug.Log("moregame");
                menuMoreGame.SetActive(false);
                Application.OpenURL("market://details?id=" + JsonParse.package_name);
            }
        }
        if (clickname == "closemoregame")
        {
            menuMoreGame.SetActive(false);
            circleloading.SetActive(false);
        }
        if (clickname == "tabfree")
        {
            rankfree.SetActive(true);
            rankmarathon.SetActive(false);
            // The inactive tab is tinted grey (189, 189, 189) and the active one is set to white.
            // The rank branch below repeats this, so the free table is the one shown whenever the
            // rank panel opens.
            tabmarathon.GetComponent<Image>().color = new Color32(189, 189, 189, 255);
            tabfree.GetComponent<Image>().color = Color.white;
        }
        if (clickname == "tabmarathon")
        {
            rankfree.SetActive(false);
            rankmarathon.SetActive(true);
            tabfree.GetComponent<Image>().color = new Color32(189, 189, 189, 255);
            tabmarathon.GetComponent<Image>().color = Color.white;
        }
        if (clickname == "play")
        {
            menuSelect.SetActive(true);
        }
        if (clickname == "free")
        {
            // selectfree also decides which rank table yes_quit later writes: rank keys for free,
            // rankm keys for marathon.
            GameManager.selectfree = true;
            // Every scene change in this handler stores the destination in Loading.scenenumber and
            // then loads build index 3.
            Loading.scenenumber = 1;
            SceneManager.LoadScene(3);
        }
        if (clickname == "marathon")
        {
            GameManager.selectfree = false;
            Loading.scenenumber = 2;
            SceneManager.LoadScene(3);
        }
        if (clickname == "closeselect")
        {
            menuSelect.SetActive(false);
        }
        if (clickname == "nextlevel")
        {
            GameManager.startnextlevel = true;
            menuSelect.SetActive(false);
        }
        if (clickname == "tryagain")
        {
            // The carried score is zeroed so a retried level starts from nothing, and the current
            // scene index is reloaded by the same route.
            GameManager.Score_temp = 0;
            Loading.scenenumber = Application.loadedLevel;
            SceneManager.LoadScene(3);
        }
        //gameplay  button play
        if (clickname == "pause")
        {
            // The crossed-out icons are synced to the static flags before the menu appears, so
            // they match any change made in another scene.
            if (offmusic == true)
            {
                off_music.SetActive(true);
            }
            else
            {
                off_music.SetActive(false);
            }
            if (offsound == true)
            {
                off_sound.SetActive(true);
            }
            else
            {
                off_sound.SetActive(false);
            }
            menuPause.SetActive(true);
        }
        if (clickname == "home")
        {
            Loading.scenenumber = 0;
            SceneManager.LoadScene(3);
        }
        if (clickname == "restart")
        {
            // Swaps the pause panel for the restart confirmation; the time scale is left unchanged
            // until yes or no is chosen.
            menuRestart.SetActive(true);
            menuPause.SetActive(false);
        }
        if (clickname == "closepause")
        {
            // The Animator's show flag is cleared before the panel is hidden, and the time scale
            // is set back to normal speed.
            menuPause.GetComponent<Animator>().SetBool("show", false);
            menuPause.SetActive(false);
            Time.timeScale = 1f;
        }
        if (clickname == "quit")
        {
            menuExit.SetActive(true);
            menuPause.SetActive(false);
        }
        if (clickname == "yes_restart")
        {
            Loading.scenenumber = Application.loadedLevel;
            SceneManager.LoadScene(3);
            GameManager.Score_temp = 0;
        }
        if (clickname == "no_restart")
        {
            menuRestart.SetActive(false);
            Time.timeScale = 1f;
        }
        if (clickname == "yes_quit")
        {
            Time.timeScale = 1f;
            if (GameManager.selectfree == true)
            {
                // Slots rank0 to rank9 hold scores in descending order, and a missing key reads as
                // 0. The scan stops at the first slot the score equals, leaving the table
                // unchanged, or at the first slot it beats. Example: table 500, 300, 100, 0...,
                // score 400: slot 0 is larger and slot 1 is beaten, so slots 1 to 8 shift down
                // one, the old slot 9 is dropped and slot 1 becomes 400. A score of 0, or one
                // below all ten, changes nothing.
                for (int i = 0; i < 10; i++)
                {
                    if (GameManager.Score_temp == PlayerPrefs.GetInt("rank" + i.ToString()))
                    {
                        //rank not change
                        break;
                    }
                    else if (GameManager.Score_temp > PlayerPrefs.GetInt("rank" + i.ToString()))
                    {
                        // Copies slots i to 8 before any write, so the shift never overwrites a
                        // value it still has to move.
                        List<int> pastscore = new List<int>();
                        for (int j = i; j < 9; j++)
                        {
                            pastscore.Add(PlayerPrefs.GetInt("rank" + j.ToString()));
                        }
                        for (int j = i + 1; j < 10; j++)
                        {
                            PlayerPrefs.SetInt("rank" + j.ToString(), pastscore[j - (i + 1)]);
                        }
                        PlayerPrefs.SetInt("rank" + i.ToString(), GameManager.Score_temp);
                        break;
                    }
                }
            }
            else
            {
                // Same insertion as above, applied to the marathon table under the rankm keys.
                for (int i = 0; i < 10; i++)
                {
                    if (GameManager.Score_temp == PlayerPrefs.GetInt("rankm" + i.ToString()))
                    {
                        //rank not change
                        break;
                    }
                    else if (GameManager.Score_temp > PlayerPrefs.GetInt("rankm" + i.ToString()))
                    {
                        List<int> pastscore = new List<int>();
                        for (int j = i; j < 9; j++)
                        {
                            pastscore.Add(PlayerPrefs.GetInt("rankm" + j.ToString()));
                        }
                        for (int j = i + 1; j < 10; j++)
                        {
                            PlayerPrefs.SetInt("rankm" + j.ToString(), pastscore[j - (i + 1)]);
                        }
                        PlayerPrefs.SetInt("rankm" + i.ToString(), GameManager.Score_temp);
                        break;
                    }
                }
            }
            // Goes to scene 0, the same target as the home button, after the table is saved.
            Loading.scenenumber = 0;
            SceneManager.LoadScene(3);
        }
        if (clickname == "no_quit")
        {
            Time.timeScale = 1f;
            menuExit.SetActive(false);
        }
        if (clickname == "click_music")
        {

            // The current state is read from the off icon's visibility rather than from offmusic.
            // The new state goes into the static flag and PlayerPrefs, and the current track is
            // started or stopped to match.
            if (off_music.activeSelf)
            {
                off_music.SetActive(false);
                offmusic = false;
                PlayerPrefs.SetInt("offmusic", 0);
                Bg_music.Play();
            }
            else
            {
                off_music.SetActive(true);
                offmusic = true;
                PlayerPrefs.SetInt("offmusic", 1);
                Bg_music.Stop();
            }
        }
        if (clickname == "click_sound")
        {
            // Only the flag and its saved value change here; this class plays no sound effects
            // itself.
            if (off_sound.activeSelf)
            {
                off_sound.SetActive(false);
                offsound = false;
                PlayerPrefs.SetInt("offsound", 0);
            }
            else
            {
                off_sound.SetActive(true);
                offsound = true;
                PlayerPrefs.SetInt("offsound", 1);
            }
        }
        if (clickname == "rank")
        {
            menuRank.SetActive(true);
            rankfree.SetActive(true);
            rankmarathon.SetActive(false);
            tabmarathon.GetComponent<Image>().color = new Color32(189, 189, 189, 255);
            tabfree.GetComponent<Image>().color = Color.white;
        }
        if (clickname == "ok_rank")
        {
            menuRank.SetActive(false);
        }
        if (clickname == "okrate")
        {
            Application.OpenURL("market://details?id=com.puzzle.JewelsDeluxe.Match_3");
            // Recording the rating stops the home-screen Escape path from showing the rate dialog
            // again.
            PlayerPrefs.SetInt("israte", 1);
        }
        if (clickname == "norate")
        {
            // Saves the music and sound flags before the application exits.
            SaveMusicVolume();
            Application.Quit();
        }
    }
    void Start()
    {

        // Integer Random.Range excludes its upper bound, so this yields 0, 1 or 2, one value per
        // track.
        int firsttime_music = Random.Range(0, 3);
        if (firsttime_music == 0)
        {
            Bg_music = bg1;
        }
        else if (firsttime_music == 1)
        {
            Bg_music = bg2;
        }
        else
        {
            Bg_music = bg3;
        }
        //first time play music
        if (PlayerPrefs.GetInt("offmusic") == 1)
        {
            offmusic = true;
        }
        else
        {
            offmusic = false;
            // Any stored value other than 1, including a missing key, counts as on and is written
            // back as 0.
            PlayerPrefs.SetInt("offmusic", 0);
        }
        if (PlayerPrefs.GetInt("offsound") == 1)
        {
            offsound = true;
        }
        else
        {
            offsound = false;
            PlayerPrefs.SetInt("offsound", 0);
        }
        // A scene entered while the game was paused still runs at normal speed.
        Time.timeScale = 1f;
        if (home == true)
        {

            // On the home screen every object tagged gem is destroyed before the tables are
            // filled.
            GameObject[] gameObjArray = GameObject.FindGameObjectsWithTag("gem");
            foreach (GameObject other in gameObjArray)
            {
                Destroy(other);
            }
            for (int i = 0; i < 10; i++)
            {
                // The n0 format prints the stored integer with group separators and no decimals,
                // for example 12345 as 12,345 under an English culture.
                rank_score[i].text = string.Format("{0:n0}", PlayerPrefs.GetInt("rank" + i.ToString()));
            }
            for (int i = 0; i < 10; i++)
            {
                rank_score_marathon[i].text = string.Format("{0:n0}", PlayerPrefs.GetInt("rankm" + i.ToString()));
            }
        }
        // Music starts here only when enabled, and the off icons mirror both flags.
        if (offmusic)
        {
            off_music.SetActive(true);
        }
        else
        {
            off_music.SetActive(false);
            Bg_music.Play();
        }
        if (offsound)
        {
            off_sound.SetActive(true);
        }
        else
        {
            off_sound.SetActive(false);
        }
    }
    /// <summary>
    /// Writes both static flags back as 1 for off and 0 for on. It is called only right before
    /// Application.Quit.
    /// </summary>
    private void SaveMusicVolume()
    {
        if (offmusic)
        {
            PlayerPrefs.SetInt("offmusic", 1);
        }
        else
        {

            PlayerPrefs.SetInt("offmusic", 0);
        }
        if (offsound)
        {
            PlayerPrefs.SetInt("offsound", 1);
        }
        else
        {
            PlayerPrefs.SetInt("offsound", 0);
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Escape acts as a back button. On the home screen it closes the topmost open panel in a
        // fixed order; in gameplay it toggles the pause menu.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (home)
            {
                if (menuMoreGame.activeSelf)
                {
                    menuMoreGame.SetActive(false);
                    circleloading.SetActive(false);
                }
                else if (PlayerPrefs.GetInt("israte") != 1)
                {
                    // Here the player has not rated (israte is not 1). The rank and select panels
                    // close first. With neither open, the first Escape shows the rate dialog, and
                    // a further Escape while it is open saves and quits.
                    if (menuRank.activeSelf)
                    {
                        menuRank.SetActive(false);
                    }
                    else if (menuSelect.activeSelf)
                    {
                        menuSelect.SetActive(false);
                    }
                    else if (!menuRate.activeSelf)
                    {
                        menuRate.SetActive(true);
                    }
                    else
                    {

                        SaveMusicVolume();
                        // Quit is skipped while the splash screen is still showing.
                        if (!Application.isShowingSplashScreen)
                        {
                            Application.Quit();
                        }
                    }
                }
                else
                {
                    // Once the player has rated, the rate dialog is skipped, and Escape with no
                    // panel open saves and quits.
                    if (menuRank.activeSelf)
                    {
                        menuRank.SetActive(false);
                    }
                    else if (menuSelect.activeSelf)
                    {
                        menuSelect.SetActive(false);
                    }
                    else
                    {
                        SaveMusicVolume();
                        if (!Application.isShowingSplashScreen)
                        {
                            Application.Quit();
                        }
                    }
                }
            }
            //gameplay
            else
            {
                // Closing the pause menu also sets the time scale back to 1.
                if (menuPause.activeSelf)
                {
                    menuPause.SetActive(false);
                    Time.timeScale = 1f;
                }
                else if (!menuExit.activeSelf && !GameManager.isadding)
                {
                    // Pause does not open while the exit dialog is up, while GameManager.isadding
                    // is set, or while the end-level dialog is active. A null menuNextLevel counts
                    // as not shown.
                    if (null == menuNextLevel || !menuNextLevel.activeSelf)
                    {
                        menuPause.SetActive(true);
                    }
                }
            }
        }
        // While music is on, a finished track is replaced by a new random pick, which may be the
        // same track again.
        if (offmusic == false)
        {
            if (!Bg_music.isPlaying)
            {
                int firsttime_music = Random.Range(0, 3);
                if (firsttime_music == 0)
                {
                    Bg_music = bg1;
                }
                else if (firsttime_music == 1)
                {
                    Bg_music = bg2;
                }
                else
                {
                    Bg_music = bg3;
                }
                Bg_music.Play();
            }
        }
    }
}
