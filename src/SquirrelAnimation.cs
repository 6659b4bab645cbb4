/*
 * A cage animal that plays "escape" and moves off to the left.
 */
using UnityEngine;

public class SquirrelAnimation : CageAnimal
{
    public void SquirrelEscape()
    {
        Leave("escape", Vector3.left);
    }
}
