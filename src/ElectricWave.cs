/*
 * Puts each enemy entering the wave's trigger into the Electric error state.
 */
using UnityEngine;

public class ElectricWave : Wave
{
    protected override void OnEnemyCollide(Enemy enemy)
    {
        enemy.SetErrorState(Enemy.EErrorState.Electric);
    }
}
