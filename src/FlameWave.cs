/*
 * Puts each enemy entering the wave's trigger into the Burn state with Damage.
 */
using UnityEngine;

public class FlameWave :Wave
{
    public float Damage=1;

    protected override void OnEnemyCollide(Enemy enemy)
    {
        enemy.SetErrorState(Enemy.EErrorState.Burn,Damage);
    }
}
