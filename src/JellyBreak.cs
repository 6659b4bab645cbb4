/*
 * Tracks hits on a jelly tile: each assignment to Hit spawns a break effect, then swaps to a
 * damaged sprite or, at Rigid hits, lowers the level's ice block count and destroys the object.
 */
using UnityEngine;

public class JellyBreak : MonoBehaviour
{
    public int Rigid;
    public Sprite[] JellyState;
    int hit;
    public LevelManager levelmanager;
    public ParticleSystem ParticleBreak;
    // Use this for initialization
    void Start()
    {
       hit = 0;
    }

    public int Hit
    {
        get { return this.hit;  }
        set
        {
            hit = value;
            if (hit < Rigid)
            {
                Instantiate(ParticleBreak, transform.position, Quaternion.identity);
                // Index hit - 1 means that with Rigid 3, hits 1 and 2 show JellyState[0] and
                // JellyState[1].
                GetComponent<SpriteRenderer>().sprite = JellyState[hit - 1];
            }
            else if (hit == Rigid)
            {
                Instantiate(ParticleBreak, transform.position, Quaternion.identity);
                levelmanager.IceBlockCountDown --;
                Destroy(gameObject);
            }
        }

    }
}
