using UnityEngine;

/// <summary>
/// 轨道移动者
/// </summary>
public class OrbitalMover : EnemyMover
{
    protected int m_rotateDirect=-1;
    protected float m_startAngle;
    public float OrbitalRadius=7;
    public Vector3 CenterPos=Vector3.zero;
    public bool IsClockwise=true;
    protected override void OnStartMove()
    {
        m_rotateDirect = IsClockwise ? -1 : 1;
        CorrectUpDirect();
    }

    protected override void Update()
    {
        CorrectUpDirect();
        base.Update();
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
        RotateOrbital();
    }

    protected virtual void RotateOrbital()
    {
        // Degrees per second come from linear speed over radius: speed 2 and radius 7 give about
        // 16.4. Clockwise uses -1 because positive rotation about forward is counterclockwise.
        transform.RotateAround(CenterPos,Vector3.forward,m_rotateDirect*GetMoveSpeed()/OrbitalRadius*Mathf.Rad2Deg*Time.deltaTime);
        
    }
    public override void CorrectUpDirect()
    {
        var centerDir=CenterPos-transform.position;
        // The cross product gives the clockwise tangent; the direction turns it, so the enemy faces
        // the way it goes round.
        transform.up=-m_rotateDirect*Vector3.Cross(Vector3.forward,centerDir);
    }
}
