/*
 * Guards a jewel tile: its child shows the jewel sprite picked by JewelBlockType, and each
 * assignment to Hit plays a break effect, then shows a damaged sprite or, at Hardness hits, has
 * the grid manager break the tile at myX, myY, lowers the spider block count and destroys itself.
 */
using UnityEngine;

public class JewelBlock : MonoBehaviour
{
    public int Hardness;
    public Sprite[] JewelsBlockState;
    public int JewelBlockType;
    public GridManager.Special _tilespecial;
    public GridManager grimanager;
    public LevelManager levelmanager;
    public int myX;
    public int myY;
    public ParticleSystem ParticleBlockBreak;
    int hit;
    public Sprite[] jewelssprite;
    public GameObject objectchidren;
    // Use this for initialization
    void Start()
    {
        hit = 0;
        objectchidren.GetComponent<SpriteRenderer>().sprite = jewelssprite[JewelBlockType];

    }
    /// <summary>
    /// Repeats Start's child sprite step so it can be run again, since Start runs only once per
    /// object.
    /// </summary>
    public void SetStartSprite()
    {
        this.objectchidren.GetComponent<SpriteRenderer>().sprite = jewelssprite[JewelBlockType];
    }
    public int Hit
    {
        get { return this.hit; }
        set
        {
            hit = value;
            if (hit < Hardness)
            {
                Instantiate(ParticleBlockBreak, transform.position, Quaternion.identity);
                GetComponent<SpriteRenderer>().sprite = JewelsBlockState[hit - 1];
            }
            else if (hit == Hardness)
            {
                Instantiate(ParticleBlockBreak, transform.position, Quaternion.identity);
                // Passes the block's cell, jewel type and special to the grid manager's
                // tile-breaking method.
                grimanager.BreakTileBlock(myX, myY, JewelBlockType, _tilespecial);
                levelmanager.SpiderBlockCountDown --;
                Destroy(gameObject);
            }
        }
    }

    void Update()
    {

    }
}
