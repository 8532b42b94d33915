/*
 * Acts as a lingering damage zone: every frame, each enemy its scanner holds takes DPS times frame
 * time. DPS starts at zero until something sets it, as Bullet.OnDie does for an explosion effect.
 */
using UnityEngine;

[RequireComponent(typeof(TargetScanner))]
public class PersistenceDamage : MonoBehaviour {

    TargetScanner m_scanner;
    float m_dps;

    public float DPS
    {
        set
        {
            m_dps = value;
        }
    }

    void Awake()
    {
        m_scanner = gameObject.GetComponent<TargetScanner>();
        m_scanner.EventOnEnemyStay.AddListener(OnEnemyStay);
        // Lets the zone hold up to 99 enemies at once.
        m_scanner.FindTargetsCount = 99;

        m_dps = 0f;
    }

    private void OnEnemyStay(Enemy target)
    {
        target.GetHPContainer.Damage(m_dps * Time.deltaTime);
    }
}
