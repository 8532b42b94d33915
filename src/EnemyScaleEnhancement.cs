/*
 * Grows an enemy by Factor per stage and resizes its HP bar to match.
 */
using UnityEngine;

public class EnemyScaleEnhancement : EnemyEnhancement
{
    public float Factor = 0.1f;

    #region Unity生命周期

    #endregion

    #region Logic
    /// <summary>
    /// E.g. Factor 0.1 at stage 5 gives a scale of 1.5.
    /// </summary>
    public Vector3 NowScale => Vector3.one * (1.0f + Factor * m_stages);
    protected override void OnApply()
    {
        m_master.transform.localScale = NowScale;
        m_master.HPBar.transform.localScale = NowScale / 100;
    }
    #endregion Logic
}
