/*
 * Base for MonoBehaviour panels. Awake runs Init and then InitEvent once, and ShowPanel toggles
 * the panel's GameObject.
 */
using UnityEngine;

public abstract class PanelBase : MonoBehaviour
{
    public Camera UICamera => MainScene.Instance.UICamera;

    /// <summary>
    /// Unity calls Awake only once the GameObject first becomes active, so an inactive panel
    /// receives no events until then.
    /// </summary>
    void Awake()
    {
        Init(transform);
        InitEvent();
    }

    protected abstract void Init(Transform tran);

    protected abstract void InitEvent();

    public void ShowPanel(bool isShow)
    {
        gameObject.TrySetActive(isShow);
    }
}
