/*
 * Keeps a capped list of live enemies inside this trigger. It raises a found event when an enemy
 * is added, a stay event every frame for each held enemy, and a removed event when an enemy exits,
 * dies, is deactivated or the scanner despawns. When the list is full, new enemies are ignored
 * until a slot frees. Because collection happens on stay, an enemy already overlapping can fill
 * that slot on a later frame. The list is cleared on spawn and emptied, with events, on despawn.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This script will collect all around enemies and call corresponding EventOnFindEnemy() and EventOnRemoveEnemy()
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class TargetScanner : MonoBehaviour {

    /// <summary>
    /// 告知Observer此次搜尋事件，已經搜尋到一個Target，並且將target通知給外部
    /// </summary>
    public GameEventArg1<Enemy> EventOnFindEnemy = new GameEventArg1<Enemy>();
    /// <summary>
    /// 告知Observer此次搜尋事件，將一個Target從目標列表移除，並且通知外部
    /// </summary>
    public GameEventArg1<Enemy> EventOnRemoveEnemy = new GameEventArg1<Enemy>();
    /// <summary>
    /// 告知Observer此次搜尋事件，目標物持續在搜尋物裡面，通知外部
    /// </summary>
    public GameEventArg1<Enemy> EventOnEnemyStay = new GameEventArg1<Enemy>();

    /// <summary>
    /// Starts at 0, so nothing is collected until an owner sets a count.
    /// </summary>
    int m_findTargetsCount;
    Collider2D m_collider2D;

    /// <summary>
    /// 搜索到的Enemy TargetList
    /// </summary>
    private List<Enemy> m_enemyHoldList = new List<Enemy>();

    public int FindTargetsCount
    {
        get
        {
            return m_findTargetsCount;
        }
        set
        {
            m_findTargetsCount = value;
        }
    }
    /// <summary>
    /// 判斷目前還有搜尋次數 若發現超過 搜尋次數會拋棄新物件
    /// </summary>
    public bool IsTargetsRemaining
    {
        get
        {
            // A count of 3 with 3 enemies held returns false, so new enemies are skipped.
            return m_findTargetsCount > m_enemyHoldList.Count;
        }
    }
    /// <summary>
    /// 可以讓外部觸發Collider Enter事件
    /// </summary>
    public Collider2D Collider2D
    {
        get
        {
            return m_collider2D;
        }
    }

    void Awake()
    {
        m_collider2D = GetComponent<Collider2D>();
    }

    void OnSpawned()
    {
        m_enemyHoldList.Clear();
    }

    void OnDespawned()
    {
        RemoveAllTargets();
    }

    /// <summary>
    /// Using stay rather than enter lets an overlapping enemy be picked up once a slot frees.
    /// </summary>
    void OnTriggerStay2D(Collider2D collision)
    {

        if (collision.gameObject.layer == CommonValue.Layer_Enemy && IsTargetsRemaining)
        {
            Enemy enemy = collision.gameObject.GetComponent<Enemy>();

            // Dead enemies are never collected, and the Contains check stops an enemy from being
            // added twice.
            if (enemy != null && enemy.IsAlive && !m_enemyHoldList.Contains(enemy))
            {
                m_enemyHoldList.Add(enemy);


                EventOnFindEnemy.Invoke(enemy);
            }
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.layer == CommonValue.Layer_Enemy)
        {
            Enemy enemy = collision.gameObject.GetComponent<Enemy>();
            // Only enemies already held produce a removal event on exit.
            if (enemy != null && m_enemyHoldList.Contains(enemy))
            {
                RemoveEnemy(enemy);
            }
        }

    }

    void Update()
    {

        //清除死亡的目標，並且廣播事件
        //反向清除
        for(int i = m_enemyHoldList.Count - 1; i >= 0; --i)
        {
            // Deactivated or dead enemies are dropped even while they still overlap. Walking the
            // list backward keeps the unvisited lower indexes valid after RemoveAt.
            if(!m_enemyHoldList[i].gameObject.activeSelf || !m_enemyHoldList[i].IsAlive)
            {
                Enemy enemy = m_enemyHoldList[i];
                //移除
                m_enemyHoldList.RemoveAt(i);
                //觸發
                EventOnRemoveEnemy.Invoke(enemy);
            }
            else
            {
                //持續觸發 
                EventOnEnemyStay.Invoke(m_enemyHoldList[i]);
            }
        }
    }

    public void RemoveAllTargets()
    {
        for (int i = m_enemyHoldList.Count - 1; i >= 0; --i)
        {
            Enemy enemy = m_enemyHoldList[i];
            // Each enemy leaves the list before its event fires, so listeners never see it still
            // held.
            m_enemyHoldList.RemoveAt(i);
            EventOnRemoveEnemy.Invoke(enemy);
        }
    }
    public void RemoveEnemy(Enemy enemy)
    {
        // Remove returns false for an enemy that is not held, so no event is raised for it.
        if(m_enemyHoldList.Remove(enemy))
        {
            EventOnRemoveEnemy.Invoke(enemy);
        }
    }
}
