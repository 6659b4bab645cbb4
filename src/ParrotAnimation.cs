/*
 * Flies like the owl: plays "fly", moves up, then hides.
 */
using UnityEngine;

public class ParrotAnimation : CageAnimal
{
    public void ParrotFlying()
    {
        Leave("fly", Vector3.up);
    }
}
