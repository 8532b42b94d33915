/*
 * Moves an enemy along StraightMoveDirect at GetMoveSpeed, setting the velocity every frame, and
 * keeps its up axis on that direction instead of the velocity.
 */
using UnityEngine;

/// <summary>
/// 直线移动者
/// </summary>
public class StraightMover : EnemyMover
{
    public Vector3 StraightMoveDirect = new Vector3(0, -1, 0);

    protected override void OnStartMove()
    {
        StraightMove();
    }

    protected override void Update()
    {
        StraightMove();
        base.Update();
    }

    protected virtual void StraightMove()
    {
        m_targetEnemy.Rigid2D.velocity = StraightMoveDirect.normalized * GetMoveSpeed();
    }

    public override void CorrectUpDirect()
    {
        transform.up = StraightMoveDirect;
    }
}
