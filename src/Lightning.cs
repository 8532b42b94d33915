/*
 * Keeps a bolt drawn between a LightningBall and one enemy, and reports a shock every frame the
 * link holds. LateUpdate moves the bolt ends and raises EventOnShockEnemy while the ball's bullet
 * is active and the target is alive and active. Otherwise the bolt destroys itself and tells the
 * ball to drop it.
 */
using DigitalRuby.ThunderAndLightning;
using UnityEngine;

public class Lightning : MonoBehaviour
{
    LightningBoltPrefabScript m_lightning;
    Enemy m_targetEnemy;
    LightningBall m_master;
    public GameEventArg1<Enemy> EventOnShockEnemy = new GameEventArg1<Enemy>();

    private void Awake()
    {
        m_lightning = GetComponent<LightningBoltPrefabScript>();
    }

    void OnSpawned()
    {
        m_master = null;
        m_targetEnemy = null;
        
    }

    void SetTwoPos(Vector3 sourcePos, Vector3 destinationPos)
    {
        m_lightning.Source.transform.position = sourcePos;
        m_lightning.Destination.transform.position = destinationPos;
    }

    public void SetTarget(Enemy enemy)
    {
        m_targetEnemy = enemy;
        // If SetMaster has not run yet, this first refresh does nothing and the link starts at the
        // next LateUpdate.
        Refresh();
    }

    public void SetMaster(LightningBall lightningBall)
    {
        m_master = lightningBall;
    }

    void Refresh()
    {
        if(m_master != null && m_targetEnemy != null)
        {
            if(m_master.MasterBullet.gameObject.activeSelf && m_targetEnemy.IsAlive && m_targetEnemy.gameObject.activeSelf)
            {
                SetTwoPos(m_master.transform.position, m_targetEnemy.transform.position);
                EventOnShockEnemy.Invoke(m_targetEnemy);
            }
            else
            {
                Destroy();
            }
        }
    }

    private void LateUpdate()
    {
        Refresh();
    }

    public void Destroy()
    {
        // The ball forgets this bolt, so a later removal of its target does not despawn it again
        // after the pool has handed it on.
        if (m_master != null)
        {
            m_master.RemoveLightning(m_targetEnemy);
        }
        m_master = null;
        m_targetEnemy = null;
        // Listeners are dropped so a pooled reuse starts without the previous ball's handlers.
        EventOnShockEnemy.RemoveAllListeners();
        Factory.Destroy(this.transform);
    }
}
