/*
 * Map input: a click while no menu is showing is cast against the Levels layers. A hit records
 * that level for GridManager, sets 4 as the scene to load next, and loads scene 3. Awake always
 * marks level 1 active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MapManager : MonoBehaviour
{
    public static bool unlocknewlevel;
    public static bool menuis_showing;
    public LayerMask Levels;

    void Awake()
    {
        PlayerPrefs.SetInt("activelevel1", 1);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && !menuis_showing)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.GetRayIntersection(ray, 50, Levels);
            if (hit)
            {
                GridManager.LEVEL_SELECTED = hit.collider.GetComponent<PlayerSelect>().level;
                Loading.scenenumber = 4;
                SceneManager.LoadScene(3);
            }
        }
    }
}
