using UnityEngine;

/// <summary>
/// Actor which should play "plant bomb" animation after reaching his destination
/// </summary>
public class BomberActor : Actor
{
    public void PlantBomb()
    {
        var animator = GetComponent<Animator>();
        animator.SetTrigger("PlantBomb");
    }
}
