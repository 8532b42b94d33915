/*
 * Places enemies on the same ring as RandomCircleSite, facing the player, but attaches no mover
 * and returns null, so nothing here moves them.
 */
using UnityEngine;
/// <summary>
/// 随机圆形刷新
/// </summary>
public class StasisCircleSite : RandomCircleSite
{

    protected override EnemyMover OnGiveEnemyMover(Enemy enemy)
    {
        
            var nowAngle = Random.Range(0, 360f) * Mathf.Deg2Rad;
            var newPos = new Vector3(Mathf.Cos(nowAngle), Mathf.Sin(nowAngle), 0) * Radius + transform.position;
            enemy.transform.position = newPos;
            enemy.transform.up = MainScene.Instance.CurrentPlayer.transform.position - enemy.transform.position;

        return null;
    }

}
