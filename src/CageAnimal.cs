/*
 * Base for the caged animals. CageWake raises the Animator's "wake" flag for half a second. Leave
 * plays a state, then slides the animal 10 units along a direction at 5 units per second and hides
 * it.
 */
using System.Collections;
using UnityEngine;

public class CageAnimal : MonoBehaviour
{
    public IEnumerator CageWake()
    {
        GetComponent<Animator>().SetBool("wake", true);
        yield return new WaitForSeconds(0.5f);
        GetComponent<Animator>().SetBool("wake", false);
    }

    protected void Leave(string state, Vector3 direction)
    {
        GetComponent<Animator>().Play(state);
        StartCoroutine(Leaving(direction));
    }

    IEnumerator Leaving(Vector3 direction)
    {
        Vector3 destination = transform.position + direction * 10f;
        while (transform.position != destination)
        {
            transform.position = Vector3.MoveTowards(transform.position, destination, 5f * Time.deltaTime);
            yield return null;
        }
        gameObject.SetActive(false);
    }
}
