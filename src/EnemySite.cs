/*
 * Spawn zones: a subclass places the enemy and attaches its mover, then GiveEnemyMover plays the
 * enemy's show effect and sound at the new position.
 */
using UnityEngine;

public abstract class EnemySite:MonoBehaviour
{
     //=========================
     //
     //敌人场地,这个场地提供一个逻辑区域,用以决定这些区域的怪物如何出生,如何移动
     //
     //=========================

     protected abstract EnemyMover OnGiveEnemyMover(Enemy enemy);

     public EnemyMover GiveEnemyMover(Enemy enemy)
     {
          var mover=OnGiveEnemyMover(enemy);
          enemy.CheckIn();
          return mover;
     }
}
