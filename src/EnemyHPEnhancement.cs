/*
 * Raises an enemy's max HP by Factor for each stage past StageDelay.
 */
using UnityEngine;

public class EnemyHPEnhancement : EnemyEnhancement
{
    public float Factor = 1;
    public int StageDelay = 4;

    #region Unity生命周期

    #endregion

    #region Logic
    protected override void OnApply()
    {
        // E.g. stage 10, delay 4 and factor 5 give 30; stages up to the delay give 0.
        m_master.GetHPContainer.ExtraMaxHP = Mathf.Clamp(m_stages - StageDelay, 0, 9999999) * Factor;
        m_master.GetHPContainer.Recover(true);
    }
    #endregion Logic
}
