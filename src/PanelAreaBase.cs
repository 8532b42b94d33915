/*
 * Base for plain-class sub-areas of a panel. Create binds the transform and runs Init and then
 * InitEvent. ShowArea toggles the GameObject and calls the OnShow or OnHide hooks only when
 * TrySetActive reports a change.
 */
using UnityEngine;

public abstract class PanelAreaBase
{
    protected Transform m_tran;

    protected abstract void Init(Transform tran);

    protected abstract void InitEvent();

    /// <summary>
    /// m_tran is set before Init, so overrides may already use it; the new() constraint lets the
    /// factory build any area type.
    /// </summary>
    public static TArea Create<TArea>(Transform areaTran) where TArea : PanelAreaBase, new()
    {
        TArea newArea = new TArea();
        newArea.m_tran = areaTran;
        newArea.Init(areaTran);
        newArea.InitEvent();
        return newArea;
    }

    /// <summary>
    /// 当前Area是否处于激活状态
    /// </summary>
    public bool IsActive => m_tran.gameObject.activeSelf;

    /// <summary>
    /// Yields null if the area's transform is not a RectTransform.
    /// </summary>
    public RectTransform Tran => m_tran as RectTransform;

    /// <summary>
    /// 显示Area
    /// </summary>
    /// <param name="isShow"></param>
    public virtual void ShowArea(bool isShow)
    {
        // Showing an area that is already shown runs no hook as long as TrySetActive returns false
        // for it.
        bool isStateChanged = m_tran.gameObject.TrySetActive(isShow);
        if (isStateChanged)
        {
            if (isShow)
                OnShow();
            else
                OnHide();
        }
    }

    protected virtual void OnShow()
    {

    }

    protected virtual void OnHide()
    {

    }
}
