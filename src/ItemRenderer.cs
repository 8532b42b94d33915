/*
 * Plain-class wrapper around one UI transform. SetTran binds the transform and runs Init and then
 * InitEvent. SetData forwards to OnSetData, and OnDestroy destroys the bound GameObject.
 */
using UnityEngine;

public abstract class ItemRenderer
{
    protected Transform m_tran;
    protected GameObject m_go;

    protected abstract void Init(Transform tran);

    protected abstract void InitEvent();

    protected abstract void OnSetData(object data);

    public GameObject gameObject => m_go;

    public Transform transform => m_tran;

    public void SetTran(Transform tran)
    {
        m_tran = tran;
        m_go = tran.gameObject;
        // Init runs first so that InitEvent can subscribe to the controls it found.
        Init(tran);
        InitEvent();
    }

    public void SetData(object data)
    {
        OnSetData(data);
    }

    public virtual void OnDestroy()
    {
        GameObject.Destroy(m_go);
    }
}
