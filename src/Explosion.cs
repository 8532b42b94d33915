/*
 * Base for on-death effects. Awake finds the required HPContainer and listens to its EventOnDie,
 * so the subclass's OnTrigger runs when the host dies. Trigger can also be called directly.
 */
using UnityEngine;

/// <summary>
/// 爆炸形式，当一个带有HP的Enemy挂载了一个Explosion的时候，他可以在死亡后实现各种爆炸效果
/// </summary>
[RequireComponent(typeof(HPContainer))]
public abstract class Explosion : MonoBehaviour
{
    protected HPContainer m_hpContainer;

    protected abstract void OnTrigger();

    protected Explosion()
    {

    }


    protected virtual void Awake()
    {
        m_hpContainer = this.GetComponent<HPContainer>();
        // Subclasses that override Awake must call this base method, or the death listener is
        // never registered.
        m_hpContainer.EventOnDie.AddListener(OnDie);
    }

    private void OnDie(HPContainer hpContainer)
    {
        Trigger();
    }

    public void Trigger()
    {
        OnTrigger();
    }

    protected virtual void Update()
    {

    }

  
}
