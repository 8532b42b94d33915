/*
 * Chases the player: each frame velocity points at the player at GetMoveSpeed, and the up axis
 * faces the player, ignoring IsLookVelocity.
 */
using UnityEngine;

/// <summary>
/// 跟随玩家的移动者
/// </summary>
public class FollowPlayerMover : EnemyMover
{
    protected override void OnStartMove()
    {
        FollowPlayer();
    }

    protected override void Update()
    {
        FollowPlayer();
        base.Update();
    }

    protected virtual void FollowPlayer()
    {
        // With no player, the last velocity set is kept, so the enemy drifts on.
        if (MainScene.Instance.CurrentPlayer != null)
        {
            var moveDir = MainScene.Instance.CurrentPlayer.transform.position - transform.position;
            m_targetEnemy.Rigid2D.velocity = moveDir.normalized * GetMoveSpeed();
        }
    }
    public override void CorrectUpDirect()
    {
        if (MainScene.Instance.CurrentPlayer != null)
        {
            var playerDir = MainScene.Instance.CurrentPlayer.transform.position - transform.position;
            transform.up = playerDir;
        }
    }
}
