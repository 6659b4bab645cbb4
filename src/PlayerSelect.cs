/*
 * Drives one level marker on a level-select map. Start reads the level's unlock flag and star
 * count from PlayerPrefs and shows the level number as digit sprites. It then runs UnlockNewLevel.
 * For an unlocked level with zero saved stars, that coroutine centres the camera on the marker and
 * places the wave and Arrow objects there; when MapManager.unlocknewlevel is set, it first slides
 * the arrow over from the previous level's marker and then clears the flag. Finally, an unlocked
 * marker enables its collider, its active mark and black star slots, and its gold stars.
 */
using System.Collections;
using UnityEngine;

public class PlayerSelect : MonoBehaviour
{
    public int level;
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;
    public GameObject active;
    public GameObject starblack1;
    public GameObject starblack2;
    public GameObject starblack3;

    /// <summary>
    /// Digit sprites indexed by digit value, so number[7] draws a 7.
    /// </summary>
    public Sprite[] number = new Sprite[10];
    public GameObject number1;
    public GameObject number2;
    public GameObject number3;
    /// <summary>
    /// Local offsets that centre one, two or three digits, spaced 0.07 apart at the same height.
    /// </summary>
    Vector3 number1_1 = new Vector3(0, +0.04f, 0);
    Vector3 number2_1 = new Vector3(-0.07f, +0.04f, 0);
    Vector3 number2_2 = new Vector3(0.07f, +0.04f, 0);
    Vector3 number3_1 = new Vector3(-0.14f, +0.04f, 0);
    Vector3 number3_2 = new Vector3(0, +0.04f, 0);
    Vector3 number3_3 = new Vector3(0.14f, +0.04f, 0);
    /// <summary>
    /// Set in Start for an unlocked level with no saved stars; it selects the camera and arrow
    /// branches in UnlockNewLevel.
    /// </summary>
    private bool lastpoint;


    private void Awake()
    {

    }
    /// <summary>
    /// Keeps the camera inside the CameraMovement bounds after UnlockNewLevel moves it onto a
    /// marker.
    /// </summary>
    IEnumerator Setcamerapos()
    {
        float posx = Mathf.Clamp(Camera.main.transform.position.x, CameraMovement.minX, CameraMovement.maxX);
        float posy = Mathf.Clamp(Camera.main.transform.position.y, CameraMovement.minY, CameraMovement.maxY);
        Camera.main.transform.position = new Vector3(posx, posy, Camera.main.transform.position.z);
        yield return null;
    }

    /// <summary>
    /// Splits level into decimal digits: 123 gives 123/100=1, (123-100)/10=2 and 123-120=3, while
    /// 45 gives 4 and 5 on the two-digit offsets.
    /// </summary>
    void SetTextLevel()
    {

        if (level >= 100)
        {
            number1.SetActive(true);
            number1.GetComponent<SpriteRenderer>().sprite = number[level / 100];
            number1.transform.localPosition = number3_1;

            number2.SetActive(true);
            number2.GetComponent<SpriteRenderer>().sprite = number[(level - (level / 100) * 100) / 10];
            number2.transform.localPosition = number3_2;

            number3.SetActive(true);
            number3.GetComponent<SpriteRenderer>().sprite = number[level - (level / 10) * 10];
            number3.transform.localPosition = number3_3;
        }
        else
        if (level >= 10)
        {
            number1.SetActive(true);
            number1.GetComponent<SpriteRenderer>().sprite = number[level / 10];
            number1.transform.localPosition = number2_1;
            number2.SetActive(true);
            number2.GetComponent<SpriteRenderer>().sprite = number[level - (level / 10) * 10];
            number2.transform.localPosition = number2_2;
        }
        else
        if (level < 10)
        {
            number1.SetActive(true);
            number1.GetComponent<SpriteRenderer>().sprite = number[level];
            number1.transform.localPosition = number1_1;
        }
    }

    void Start()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a level with no saved data counts as
        // locked and starless.
        if (PlayerPrefs.GetInt("activelevel" + level.ToString()) == 1)
        {
            if (PlayerPrefs.GetInt("totalstar" + level.ToString()) == 0)
            {
                // A zero-star level above 1 draws its number later in UnlockNewLevel; level 1
                // draws it here, so it still gets a number when the slide branch is skipped.
                if (level == 1)
                {
                    SetTextLevel();
                }

                // Records this level in the shared GridManager field.
                GridManager.LEVEL_SELECTED = level;
                lastpoint = true;
            }
            else
            {
                SetTextLevel();
            }
        }
        StartCoroutine(UnlockNewLevel());
    }
    IEnumerator UnlockNewLevel()
    {
        if (lastpoint)
        {
            // Jumps to the marker but keeps the camera's own z, then clamps it.
            Camera.main.transform.position = new Vector3(transform.position.x, transform.position.y, Camera.main.transform.position.z);
            StartCoroutine(Setcamerapos());
        }
        if (lastpoint && !MapManager.unlocknewlevel)
        {
            GameObject wave = GameObject.Find("wave");
            GameObject arrow = GameObject.Find("Arrow");
            wave.transform.position = transform.position;
            arrow.transform.position = transform.position;
            SetTextLevel();

        }
        if (lastpoint && level > 1 && MapManager.unlocknewlevel)
        {
            bool moving = true;
            // The previous marker is found by its object name, such as "Level (4)" for level 5.
            GameObject beforelastlevel = GameObject.Find("Level (" + (level - 1).ToString() + ")");
            GameObject wave = GameObject.Find("wave");
            GameObject arrow = GameObject.Find("Arrow");
            wave.transform.position = beforelastlevel.transform.position;
            arrow.transform.position = beforelastlevel.transform.position;
            
            while (moving)
            {
                // Moves 0.5 units per second, taking one step per frame.
                arrow.transform.position = Vector3.MoveTowards(arrow.transform.position, transform.position, 0.5f * Time.deltaTime);
                // MoveTowards lands exactly on the target once it is within one step, so this
                // exact comparison does end the loop.
                if (arrow.transform.position.Equals(transform.position))
                {
                    moving = false;
                    arrow.transform.position = transform.position;
                }
                yield return null;
            }
            SetTextLevel();
            wave.transform.position = transform.position;
            // Cleared so the slide plays only once.
            MapManager.unlocknewlevel = false;

        }
        if (PlayerPrefs.GetInt("activelevel" + level.ToString()) == 1)
        {
            gameObject.GetComponent<CircleCollider2D>().enabled = true;
            active.SetActive(true);
            starblack1.SetActive(true);
            starblack2.SetActive(true);
            starblack3.SetActive(true);
            // A count of 0, or anything outside 1 to 3, leaves only the black star slots showing.
            switch (PlayerPrefs.GetInt("totalstar" + level.ToString()))
            {
                case 1:
                    star1.SetActive(true);
                    break;
                case 2:
                    star1.SetActive(true);
                    star2.SetActive(true);
                    break;
                case 3:
                    star1.SetActive(true);
                    star2.SetActive(true);
                    star3.SetActive(true);
                    break;
            }
        }
        yield return null;
    }
    void Update()
    {


    }



}
