/*
 * Base for enemy movement components: subclasses set velocity or position in OnStartMove and
 * Update, all reading GetMoveSpeed, which folds in the enemy's speed, the tuning fields, pause and
 * electric stun; Update then re-aims the enemy's up axis each frame.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 敌人移动器
/// </summary>
public abstract class EnemyMover : MonoBehaviour
{
    //======================
    //使用这个移动者的物体应该实现以下接口:
    //1.float MoveSpeed //移动速度
    //2.Rigidbody2D RigidBody
    //======================
    protected Enemy m_targetEnemy;
    protected DG.Tweening.Tweener m_electricTweener;
    public float EnemyMoveSpeedFactor = 1;
    public float ExtraEnemyMoveSpeed;
    #region Unity生命周期
    protected virtual void Awake()
    {
        // Sites add movers at runtime; Awake runs during AddComponent, so the Enemy is cached
        // before the site sets mover fields.
        m_targetEnemy = gameObject.GetComponent<Enemy>();
    }
    protected virtual void Start()
    {
        OnStartMove();
    }
    protected virtual void Update()
    {
        CorrectUpDirect();
    }
    public bool IsLookVelocity = true;
    protected virtual void LateUpdate()
    {

    }
    /// <summary>
    /// Removes itself on despawn, so a reused enemy gets a fresh mover from its site; its stun
    /// tween goes with it.
    /// </summary>
    protected virtual void OnDespawned()
    {
        if (m_electricTweener != null)
        {
            m_electricTweener.Kill();
        }
        Destroy(this);
    }

    protected float m_directFactor = 1;
    protected int m_pauseFactor = 1;
    #region Extern 外部赋值
    //============
    //============
    #endregion



    #endregion

    #region Logic
    //==============
    //==============
    #region Funcitons
    //==============
    //==============

    protected abstract void OnStartMove();

    public void PauseMove(bool isPause)
    {
        m_pauseFactor = isPause ? 0 : 1;
    }
    public float GetMoveSpeed()
    {
        // E.g. MoveSpeed 2, factor 1.5 and extra 1 give 4; pausing or a fresh stun makes it 0.
        return m_directFactor * (m_targetEnemy.MoveSpeed * EnemyMoveSpeedFactor + ExtraEnemyMoveSpeed)*m_pauseFactor;
    }

    
    public virtual void CorrectUpDirect()
    {
        if (IsLookVelocity)
        {
            transform.up = m_targetEnemy.Rigid2D.velocity;
        }
    }



    public virtual void Electric()
    {
        if (m_targetEnemy.IsAlive)
        {
            // Stun drops speed to 0 at once; the tween holds for 2.45 s, then eases it back to 1
            // over 1.35 s, and it is kept after finishing so later stuns restart it.
            m_directFactor = 0;
            if (m_electricTweener == null)
            {
                m_electricTweener = DOTween.To(() =>
                {
                    return m_directFactor;
                }, (x) =>
                {
                    m_directFactor = x;
                }, 1, 1.35f).SetDelay(2.45f).SetAutoKill(false);
            }
            else
            {
                m_electricTweener.Restart();
            }
        }
    }

    #endregion

    #endregion
}
