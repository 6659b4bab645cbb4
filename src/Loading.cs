/*
 * On Start, loads the scene number last stored in scenenumber.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    public static int scenenumber;

    void Start()
    {
        SceneManager.LoadScene(scenenumber);
    }
}
