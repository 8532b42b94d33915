/*
 * Spawns enemies on the same ring as RandomCircleSite, facing the player, with a blink mover; any
 * enemy-layer collider that enters this site's trigger and carries a BlinkMover blinks.
 */
using UnityEngine;
/// <summary>
/// 随机圆形刷新
/// </summary>
public class RandomCircleBlinkSite : RandomCircleSite
{

    protected override EnemyMover OnGiveEnemyMover(Enemy enemy)
    {
        
            var nowAngle = Random.Range(0, 360f) * Mathf.Deg2Rad;
            var newPos = new Vector3(Mathf.Cos(nowAngle), Mathf.Sin(nowAngle), 0) * Radius + transform.position;
            enemy.transform.position = newPos;
            // A current player must exist here, since the up axis is set from its position
            // directly.
            enemy.transform.up = MainScene.Instance.CurrentPlayer.transform.position - enemy.transform.position;

        return enemy.gameObject.AddComponent<RandomCircleBlinkMover>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == CommonValue.Layer_Enemy)
        {
            var blinkMover = collision.gameObject.GetComponent<BlinkMover>();
            if (blinkMover != null)
                blinkMover.StartBlink();
        }
    }

}
