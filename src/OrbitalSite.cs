/*
 * Places enemies at BornPos and sets them orbiting the site's position.
 */
using UnityEngine;

/// <summary>
/// 轨道刷新
/// </summary>
public class OrbitalSite : EnemySite
{
    public Vector3 BornPos = new Vector3(0, 7, 0);
    protected float m_orbitalRadius;
    protected override EnemyMover OnGiveEnemyMover(Enemy enemy)
    {
        // The radius is BornPos's distance from the origin, 7 for the default.
        m_orbitalRadius = BornPos.magnitude;
        enemy.transform.position = BornPos;
        enemy.transform.up = Vector3.right;
        var mover = enemy.gameObject.AddComponent<OrbitalMover>();
        mover.OrbitalRadius = m_orbitalRadius;
        mover.CenterPos = transform.position;
        return mover;
    }
}
