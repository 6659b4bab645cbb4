/*
 * A cage animal that plays "fly" and moves upward, then hides.
 */
using UnityEngine;

public class OwlAnimation : CageAnimal
{
    public void OwlFlying()
    {
        Leave("fly", Vector3.up);
    }
}
