/*
 * Holds an object's hit points and death state. Changes through SetHP are clamped to MaxHP plus
 * ExtraMaxHP and are ignored once dead. The first drop to zero or below marks death and fires
 * EventOnDie once, until Recover clears the flag.
 */
using UnityEngine;


public class HPContainer : MonoBehaviour {
    public float MaxHP;
    public GameEventArg1<HPContainer> EventOnDie = new GameEventArg1<HPContainer>();
    public GameEventArg3<HPContainer, float, float> EventOnHPChanged = new GameEventArg3<HPContainer, float, float>();
    //---------------------------------
    private float m_currentHP = 0;
    private bool m_isDead;
    private float m_extraMaxHP;
    //---------------------------------
    public bool IsDead
    {
        get
        {
            return m_isDead;
        }
    }
    public float ExtraMaxHP
    {
        get
        {
            return m_extraMaxHP;
        }
        set
        {
            m_extraMaxHP = value;
        }
    }
    public float HP
    {
        get
        {
            return m_currentHP;
        }
        set
        {
            // Assigning HP directly skips the clamp; events fire only while alive.
            m_currentHP = value;
            if(!m_isDead)
                EventOnHPChanged.Invoke(this, m_currentHP, AllMaxHP);
            if(!m_isDead && m_currentHP <= 0)
            {
                m_isDead = true;
                EventOnDie.Invoke(this);
            }
        }
    }
    public float AllMaxHP
    {
        get {
            return MaxHP+ExtraMaxHP;
        }
    }
    //-----
    private void OnSpawned()
    {
        // Each spawn revives the object at full HP.
        Recover(true);
    }
    //-----
    public void SetHP(float hp)
    {
        if(!m_isDead)
        {
            // With MaxHP 100 and ExtraMaxHP 20, healing past the top leaves 120.
            HP = Mathf.Clamp(hp, 0, AllMaxHP);
        }
    }
    public void Damage(float dmg)
    {
        // Damage taken while off screen is ignored.
        if(MainScene.Instance.IsInScreen(transform))
        {
            SetHP(HP - dmg);
        }
    }
    public void Heal(float heal)
    {
        SetHP(HP + heal);
    }
    public void Kill()
    {
        SetHP(0);
    }
    public void Recover(bool isRecoverAllHP)
    {
        m_isDead = false;
        if(isRecoverAllHP)
            SetHP(AllMaxHP);
    }
}
