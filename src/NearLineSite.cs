/*
 * Spawns enemies at a randomly chosen child transform and sends them straight down the screen.
 */
using UnityEngine;

/// <summary>
/// 近距离线性刷新
/// </summary>
public class NearLineSite : EnemySite
{
    protected override EnemyMover OnGiveEnemyMover(Enemy enemy)
    {

        // The integer range excludes its upper bound, so any child can be picked; the site needs
        // at least one child.
        var nowChild = transform.GetChild(Random.Range(0, transform.childCount));
        enemy.transform.position = nowChild.position;
        var mover = enemy.gameObject.AddComponent<StraightMover>();
        mover.StraightMoveDirect = new Vector3(0, -1, 0);
        enemy.transform.up = mover.StraightMoveDirect;
        return mover;
    }
}
