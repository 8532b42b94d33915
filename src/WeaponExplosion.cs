/*
 * When the host dies, this gives the current player a random weapon card from the list. If the
 * pick matches the weapon already in use by both type and name, it moves to the next entry,
 * wrapping around. The card is applied as a BulletEnhancement through GainEnhancement.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponExplosion  :Explosion
{
    /// <summary>
    /// 随机获得武器类型的情况
    /// </summary>
    public List<WeaponEnhancementConfig> WeaponConfigList;
    protected override void OnTrigger()
    {
        //随机抽取一件武器
        int randomNum = Random.Range(0, WeaponConfigList.Count);
        //如果和现有武器一样，则切换到下一把，用于9宫格美观的需求-》自尽者必出新武器
        if (MainScene.Instance.CurrentPlayer != null)
        {
            // Both type and name must match for the pick to count as the same weapon.
            if (MainScene.Instance.CurrentPlayer.CurrentWeaponType == WeaponConfigList[randomNum].WeaponType && MainScene.Instance.CurrentPlayer.CurrentWeaponName == WeaponConfigList[randomNum].WeaponName)
            {
                // Steps forward only once. For example, with a count of 3, a match at index 2
                // becomes 0. A one-entry list wraps to itself.
                randomNum = (++randomNum) % WeaponConfigList.Count;
            }

            //实例化武器卡片
            MainScene.Instance.CurrentPlayer.GainEnhancement(new BulletEnhancement(WeaponConfigList[randomNum].WeaponName, WeaponConfigList[randomNum].WeaponType));
        }
    }
}
