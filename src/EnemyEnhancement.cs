/*
 * Base for components that boost an Enemy: Awake caches the Enemy on the same object, and each
 * OnSpawned applies the boost through OnApply, reading the current stage count through m_stages.
 */
using UnityEngine;

[RequireComponent(typeof(Enemy))]
public abstract class EnemyEnhancement : MonoBehaviour
{
    //这个类是对 Enemy 的增幅类,设计来对怪物进行增幅
    //把增幅直接设为组件
    #region Unity生命周期
    private void Awake()
    {
        m_master = gameObject.GetComponent<Enemy>();
    }
    private void OnSpawned()
    {
        OnApply();
    }

    protected abstract void OnApply();

    #endregion

    #region Logic


    protected Enemy m_master;
    #endregion Logic
    protected int m_stages => Singleton<Difficulty>.Instance.GameStages;
}
