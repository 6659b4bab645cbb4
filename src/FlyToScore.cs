/*
 * Toggles the score and completion text and sets static GameManager flags, first turning score
 * adding on, then ending it, hiding the parent and asking for the next level.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyToScore : MonoBehaviour
{
	public GameObject score;
	public GameObject completetext;
	public GameObject pareent;

	// Use this for initialization
	void Start ()
	{
	}

	private void OnEnable ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		
	}


	void showcompletedone ()
	{
		GameManager.addingscore = true;
		score.SetActive (true);
		completetext.SetActive (false);

	}

	void flydone ()
	{
		
		// Puts the score back at (0, 18) before hiding it, so it starts there when shown again.
		score.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 18);
		score.SetActive (false);
		pareent.SetActive (false);
		completetext.SetActive (true);
		GetComponent<Animator> ().SetInteger ("admob", -4);
		GameManager.addingscore = false;
		GameManager.shownextlevel = true;

	}


}
