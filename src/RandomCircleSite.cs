/*
 * Spawns enemies at a random point on a ring of Radius around the site, facing the player, with a
 * mover that chases the player.
 */
using UnityEngine;
/// <summary>
/// 随机圆形刷新
/// </summary>
public class RandomCircleSite : EnemySite
{
    public float Radius=14;
    protected override EnemyMover OnGiveEnemyMover(Enemy enemy)
    {
            var nowAngle = Random.Range(0, 360f) * Mathf.Deg2Rad;
            var newPos = new Vector3(Mathf.Cos(nowAngle), Mathf.Sin(nowAngle), 0) * Radius + transform.position;
            enemy.transform.position = newPos;
            enemy.transform.up = MainScene.Instance.CurrentPlayer.transform.position - enemy.transform.position;

        return enemy.gameObject.AddComponent<FollowPlayerMover>();
    }

}
