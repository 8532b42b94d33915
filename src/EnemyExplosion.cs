/*
 * When the host dies, this spawns EnemyCount copies of a named enemy spread evenly around a random
 * start angle. Each copy gets a StraightMover that sends it outwards and turns it to face that
 * way.
 */
using UnityEngine;

public class EnemyExplosion : Explosion
{
    public string EnemyName;
    public int EnemyCount = 3;
    protected override void OnTrigger()
    {
        float angle = Random.Range(-180, 180f);
        // With the default 3 enemies they are 120 degrees apart.
        float angleBetween = 360f / EnemyCount;
        for(int i=0;i< EnemyCount;i++)
        {
            Enemy newEnemy = CreateAnEnemy(EnemyName, angle + i * angleBetween);
        }
    }
    private Enemy CreateAnEnemy(string enemyName,float angle)
    {
        Enemy enemy = Factory.Instantiate(enemyName, transform.position, Quaternion.identity, MainScene.Instance.LayerSetting.BulletLayer).GetComponent<Enemy>();
        StraightMover mover = enemy.gameObject.AddComponent<StraightMover>();
        mover.StraightMoveDirect = Quaternion.Euler(0, 0, angle) * Vector3.right.normalized;
        // The enemy's local up axis is aligned with its movement direction.
        enemy.transform.up = mover.StraightMoveDirect;
        return enemy;
    }
}
