using UnityEngine;

public class CombineMeshTest : MonoBehaviour
{
	

	
	void Start ()
    {
       
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        transform.Rotate(new Vector3(0, 1, 0));
    }
}
