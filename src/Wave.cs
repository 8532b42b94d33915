/*
 * Base for area effects on enemies. The required Collider2D reports trigger entries, and each
 * object carrying an Enemy component is handed to the subclass's OnEnemyCollide.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public abstract class Wave : MonoBehaviour
{
    public AudioSet ShowSound;
    protected Collider2D m_collider2D;

    protected virtual void Awake()
    {
        m_collider2D = GetComponent<Collider2D>();
    }

    /// <summary>
    /// Plays ShowSound through AudioManager, which ignores a set with no clip.
    /// </summary>
    protected virtual void OnSpawned()
    {
        AudioManager.Instance.PlaySound(ShowSound);
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        // Objects without an Enemy component are ignored.
        Enemy enemy = collision.gameObject.GetComponent<Enemy>();
        if (enemy != null)
        {
            OnEnemyCollide(enemy);
        }
    }

    protected abstract void OnEnemyCollide(Enemy enemy);
}
