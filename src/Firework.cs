using UnityEngine;

public class Firework : MonoBehaviour
{
	public Transform[] listfirework;

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{
		
	}
}
