/*
 * A homing bullet: at launch it takes the first listed enemy within SearchEnemyAngle of the launch
 * direction, then each frame bends its velocity toward that enemy until the enemy is gone or dead,
 * after which it flies straight.
 */
using System.Collections.Generic;
using UnityEngine;

public class FollowBullet : Bullet {

    public float SearchEnemyAngle = 20;
    public float ApproachEnemySpeed = 3;

    protected Enemy m_targetEnemy;

    public override void SetBulletVelocity(Vector3 direct)
    {
        base.SetBulletVelocity(direct);

        m_targetEnemy = null;

        IList<Enemy> enemyList = MainScene.Instance.EnemyCreator.GetAllEnemies;

        
        foreach(Enemy e in enemyList)
        {
            Vector3 toTargetDirect = (e.transform.position - transform.position).normalized;
            // The angle is measured about the z axis; with 20, an enemy 25 degrees off the launch
            // direction is skipped.
            if(Mathf.Abs(Vector3.SignedAngle(direct,toTargetDirect,Vector3.forward)) <= SearchEnemyAngle)
            {
                m_targetEnemy = e;

                float rotZ = transform.rotation.eulerAngles.z;
                // A locked-on bullet's facing is scattered by up to three times the search angle
                // either way, and the first Update steers from that scattered heading.
                transform.rotation = Quaternion.Euler(0, 0, Random.Range(rotZ - 3f * SearchEnemyAngle, rotZ + 3f * SearchEnemyAngle));
                break;
            }
        }
    }
    protected override void Update()
    {
        if (m_targetEnemy != null && m_targetEnemy.IsAlive)
        {
            Vector3 direct = (m_targetEnemy.transform.position - transform.position).normalized;
            // The slerp fraction is deltaTime times ApproachEnemySpeed; at 60 fps with 3, each
            // frame covers 5% of the remaining turn.
            Vector3 newDirect = Vector3.Slerp(transform.up.normalized, direct, Time.deltaTime * ApproachEnemySpeed);
            base.SetBulletVelocity(newDirect);
        }
        else
        {
            m_targetEnemy = null;
        }

        base.Update();
    }

}
