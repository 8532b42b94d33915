/*
 * After normal removal, reports the boss death to the enemy creator when the stage ends on a boss
 * kill.
 */
using UnityEngine;

public abstract class Boss : Enemy {
    protected override void DestroyByFactory()
    {
        base.DestroyByFactory();
        if(MainScene.Instance.CurrentStageSetting != null && MainScene.Instance.CurrentStageSetting.IsOverAfterKillBoss)
        {
            MainScene.Instance.EnemyCreator.BossDie();
        }
    }

}
