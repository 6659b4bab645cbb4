/*
 * A cage animal that plays "escape" and moves off to the right.
 */
using UnityEngine;

public class MonkeyAnimation : CageAnimal
{
    public void MonkeyEscape()
    {
        Leave("escape", Vector3.right);
    }
}
