/*
 * Builds one cloned child per data item from a hidden prototype transform and wraps each clone in
 * a new renderer of the type chosen in SetPrototype. SetPrototype must therefore run before
 * SetData. Each SetData first destroys the renderers, and through them the clones, from the
 * previous call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DataGrid : MonoBehaviour
{
    Transform m_prototype;
    System.Type m_type;
    List<ItemRenderer> m_itemRendererList = new List<ItemRenderer>();

    public static DataGrid Get(Transform tran)
    {
        return tran.gameObject.GetMissingComponent<DataGrid>();
    }

    void Awake()
    {
        m_itemRendererList.Clear();
    }

    public void SetPrototype<T>(Transform tran) where T : ItemRenderer
    {
        m_prototype = tran;
        // The template stays hidden so that it never shows as a list entry; each clone is
        // reactivated below.
        m_prototype.gameObject.TrySetActive(false);
        m_type = typeof(T);
    }

    public void SetData(IEnumerable dataList)
    {
        DestroyData();
        foreach (var data in dataList)
        {
            var itemTran = Instantiate(m_prototype, transform);
            itemTran.gameObject.TrySetActive(true);

            // The renderer type needs a public parameterless constructor for Activator; SetTran
            // must run before SetData so that Init has found the controls.
            ItemRenderer itemRenderer = System.Activator.CreateInstance(m_type) as ItemRenderer;
            itemRenderer.SetTran(itemTran);
            itemRenderer.SetData(data);

            m_itemRendererList.Add(itemRenderer);
        }
    }

    public void DestroyData()
    {
        foreach (var itemRenderer in m_itemRendererList)
        {
            itemRenderer.OnDestroy();
        }
        m_itemRendererList.Clear();
    }
}
