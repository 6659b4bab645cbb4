/*
 * Holds booster counts and shop links; CloseShop hides the shop and its backdrop and clears
 * GameManager.isadding.
 */
using UnityEngine;

public class GameManager2 : MonoBehaviour
{
    public int BoostHorizontal;
    public int BoostVertical;
    public int BoostBom;
    public int BoostColor;
    public int Hammer;
    public GameObject ShopItem;
    public GameObject blackitem;

    public void CloseShop()
    {
        ShopItem.SetActive(false);
        blackitem.SetActive(false);
        GameManager.isadding = false;
    }
}
